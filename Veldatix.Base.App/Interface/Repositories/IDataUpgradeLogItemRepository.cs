/*
 * Adds lookup to the DataUpgradeLogItem repository by a string id together with an int target
 * version.
 */
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Interface.Repositories
{
    public interface IDataUpgradeLogItemRepository : IRepository<DataUpgradeLogItem>
    {
        DataUpgradeLogItem Get(string id, int toVersion);

        bool TryGet(string id, int toVersion, out DataUpgradeLogItem result);

    }
}
