/*
 * Base upgrade step targeting data model version 30 that migrates the AppConfig table through the
 * SQLite storage, using a mapping built from the AppConfig type.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;
using SQLite;

namespace Veldatix.Base.App.Service.DataUpgrade.UpgradeSteps
{
    public class AddDataModelVersionBase: DataUpgradeStep
    {
        private readonly ISqliteStorage _sqliteStorage;

        public AddDataModelVersionBase(ISqliteStorage sqliteStorage, IDataUpgradeLogItemRepository dataUpgradeLogItemRepository) 
            : base(dataUpgradeLogItemRepository)
        {
            _sqliteStorage = sqliteStorage;
        }
        
        public override int MinimumVersion => 1;
        /// <summary>
        /// Applies only while the stored base database version is at least 1 and below 30.
        /// </summary>
        public override int ToVersion => 30;

        protected override void Execute()
        {
            _sqliteStorage.MigrateTable(new TableMapping(typeof(AppConfig)));
        }
    }
}
