/*
 * Looks up DataUpgradeLogItem records by the pair of Id and ToVersion, so one Id can have a
 * separate entry for each target version. TryGet returns true with the first match, or false with
 * a new empty item rather than null.
 */
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Repository.Repositories
{
    public class DataUpgradeLogItemRepository : RepositoryBase<DataUpgradeLogItem>, IDataUpgradeLogItemRepository
    {
        public DataUpgradeLogItemRepository(ISqliteStorage storage) : base(storage)
        {
        }

        public DataUpgradeLogItem Get(string id, int toVersion) => Get(e => e.Id == id && e.ToVersion == toVersion);

        public bool TryGet(string id, int toVersion, out DataUpgradeLogItem result)
        {
            result = FindSet(e => e.Id == id && e.ToVersion == toVersion).FirstOrDefault();
            if (result != null)
            {
                return true;
            }
            result = new DataUpgradeLogItem();
            return false;
        }
    }
}
