/*
 * Base step that sets up both the main SQLite storage and the blob storage, migrating the main
 * storage and the SqliteBlob table, and that targets the current generated data model version.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Service.DataUpgrade.UpgradeSteps
{
    public class InitializeBaseStorage: DataUpgradeStep
    {
        private readonly ISqliteBlobStorage _sqliteBlobStorage;
        private readonly ISqliteStorage _sqliteStorage;

        public InitializeBaseStorage(ISqliteStorage sqliteStorage, ISqliteBlobStorage sqliteBlobStorage, 
            IDataUpgradeLogItemRepository dataUpgradeLogItemRepository) 
            : base(dataUpgradeLogItemRepository)
        {
            _sqliteStorage = sqliteStorage;
            _sqliteBlobStorage = sqliteBlobStorage;
        }
        
        /// <summary>
        /// A MinimumVersion of 0 lets this step run on a fresh database whose stored version is 0
        /// with an empty upgrade log, where base steps with minimum 1 are filtered out.
        /// </summary>
        public override int MinimumVersion => 0;
        /// <summary>
        /// Because the target follows the generated model version, the step becomes applicable
        /// again whenever that version rises above the stored one and above its last logged
        /// ToVersion.
        /// </summary>
        public override int ToVersion => GeneratedAppModel.DataModelVersion;
        
        protected override void Execute()
        {
            _sqliteStorage.InitializeBaseStorage();
            _sqliteStorage.MigrateStorage();
            _sqliteBlobStorage.InitializeStorage();
            _sqliteBlobStorage.MigrateTable(typeof(SqliteBlob));
        }
    }
}
