/*
 * Defines the upgrade step that creates the app's SQLite storage. It accepts a starting data model
 * version of 0 and reports the generated model version as its target. Its protected Execute is
 * reached through the DataUpgradeStep base, which also receives the upgrade log repository.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Service.DataUpgrade;
using Veldatix.Torvalix.App.Model;


namespace Veldatix.Torvalix.App.Service.DataUpgrade.DataUpgradeSteps
{
    /// <summary>
    /// Initializes the database.
    /// </summary>
    public class InitializeAppStorage : DataUpgradeStep
    {
        private readonly ISqliteStorage _sqliteStorage;


        public InitializeAppStorage(
                ISqliteStorage sqliteStorage,
                IDataUpgradeLogItemRepository dataUpgradeLogItemRepository
                )
                : base(dataUpgradeLogItemRepository)
        {
            _sqliteStorage = sqliteStorage;
        }


        public override int MinimumVersion
        {
            get { return 0; }
        }


        public override int ToVersion
        {
            get { return GeneratedAppModel.DataModelVersion; }
        }


        protected override void Execute()
        {
            _sqliteStorage.InitializeAppStorage();
        }
    }
}
