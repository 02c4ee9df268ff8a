/*
 * Adds lookup by string id to the AppFeature repository, as a direct Get or a TryGet pattern.
 */
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Interface.Repositories
{
    public interface IAppFeatureRepository : IRepository<AppFeature>
    {
        AppFeature Get(string id);

        bool TryGet(string id, out AppFeature result);

    }
}
