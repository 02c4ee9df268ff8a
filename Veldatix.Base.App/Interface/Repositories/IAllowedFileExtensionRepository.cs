/*
 * Adds lookup by string code to the AllowedFileExtension repository, either returning the match or
 * reporting success through TryGet.
 */
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Interface.Repositories
{
    public interface IAllowedFileExtensionRepository : IRepository<AllowedFileExtension>
    {
        AllowedFileExtension Get(string code);

        bool TryGet(string code, out AllowedFileExtension result);
    }
}
