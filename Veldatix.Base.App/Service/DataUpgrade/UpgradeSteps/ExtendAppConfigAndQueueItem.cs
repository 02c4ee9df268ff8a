/*
 * Base upgrade step targeting version 54 that migrates the AppConfig and QueueItem tables.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Service.DataUpgrade.UpgradeSteps
{
    public class ExtendAppConfigAndQueueItem: DataUpgradeStep
    {
        private readonly ISqliteStorage _sqliteStorage;

        public ExtendAppConfigAndQueueItem(ISqliteStorage sqliteStorage, IDataUpgradeLogItemRepository dataUpgradeLogItemRepository) 
            : base(dataUpgradeLogItemRepository)
        {
            _sqliteStorage = sqliteStorage;
        }
        
        public override int ToVersion => 54;

        protected override void Execute()
        {
            // AppConfig is migrated before QueueItem as two separate calls, so a failure on the
            // second leaves the first already migrated and the step unlogged.
            _sqliteStorage.MigrateTable(typeof(AppConfig));
            _sqliteStorage.MigrateTable(typeof(QueueItem));
        }
    }
}
