/*
 * Gives AppConfigRepository its Id-based lookups. Get(string) passes an Id-equality predicate to
 * the base, and TryGet returns the first FindSet match or, on a miss, false with a new empty
 * AppConfig.
 */
using System.Linq;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Repository.Repositories
{
    public abstract class GeneratedBaseAppConfigRepository : RepositoryBase<AppConfig>
    {
        protected GeneratedBaseAppConfigRepository(ISqliteStorage storage) : base(storage)
        {
        }

        public AppConfig Get(string id) => Get(e => e.Id == id);

        public bool TryGet(string id, out AppConfig result)
        {
            result = FindSet(e => e.Id == id).FirstOrDefault();
            if (result != null)
            {
                return true;
            }
            result = new AppConfig();
            return false;
        }
    }
}
