/*
 * Adds lookup of the model Cookie by name, either directly or through TryGet reporting success.
 */
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Interface.Repositories
{
    public interface ICookieRepository : IRepository<Cookie>
    {
        Cookie Get(string name);

        bool TryGet(string name, out Cookie result);


    }
}
