/*
 * Looks up AppFeature records by Id through the repository base. Get delegates an Id-equality
 * predicate, and TryGet returns the first FindSet match or, when none exists, sets result to a new
 * empty AppFeature instead of null.
 */
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Repository.Repositories
{
    public class AppFeatureRepository : RepositoryBase<AppFeature>, IAppFeatureRepository
    {
        public AppFeatureRepository(ISqliteStorage storage) : base(storage)
        {
        }

        public AppFeature Get(string id) => Get(e => e.Id == id);

        public bool TryGet(string id, out AppFeature result)
        {
            result = FindSet(e => e.Id == id).FirstOrDefault();
            if (result != null)
            {
                return true;
            }
            result = new AppFeature();
            return false;
        }
    }
}
