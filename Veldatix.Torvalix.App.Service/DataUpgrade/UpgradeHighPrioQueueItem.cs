/*
 * Upgrade step to data model version 77 that asks the SQLite storage to migrate the
 * HighPrioQueueItem table, and does nothing when that table does not exist. MinimumVersion is not
 * overridden here, so its value comes from the base step.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.DataUpgrade;


namespace Veldatix.Torvalix.App.Service.DataUpgrade
{
    class UpgradeHighPrioQueueItem : DataUpgradeStep
    {
        private readonly ISqliteStorage _storage;

        public UpgradeHighPrioQueueItem(
                ISqliteStorage _storage,
                IDataUpgradeLogItemRepository dataUpgradeLogItemRepository)
                : base(dataUpgradeLogItemRepository)
        {
            // The parameter has the same name as the field, so this. is what makes the assignment
            // reach the field.
            this._storage = _storage;
        }

        public override int ToVersion
        {
            get { return 77; }
        }

        protected override void Execute()
        {
            if (_storage.Metadata.DoesTableExist<HighPrioQueueItem>())
            {
                _storage.MigrateTable(typeof(HighPrioQueueItem));
            }
        }
    }
}
