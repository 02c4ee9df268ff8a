/*
 * Adds a parameterless Get returning a single AppSetup to its repository.
 */
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Interface.Repositories
{
    public interface IAppSetupRepository : IRepository<AppSetup>
    {
         AppSetup Get();

    }
}
