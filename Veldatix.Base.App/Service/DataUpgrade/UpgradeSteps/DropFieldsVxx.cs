/*
 * Base upgrade step targeting version 39 that asks the SQLite storage to drop obsolete columns of
 * the AppConfig table.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Service.DataUpgrade.UpgradeSteps
{
    public class DropFieldsVxx: DataUpgradeStep
    {
        private readonly ISqliteStorage _sqliteStorage;

        public DropFieldsVxx(ISqliteStorage sqliteStorage, IDataUpgradeLogItemRepository dataUpgradeLogItemRepository) 
            : base(dataUpgradeLogItemRepository)
        {
            _sqliteStorage = sqliteStorage;
        }
        
        /// <summary>
        /// With the inherited MinimumVersion of 1, it applies for stored base versions from 1 up to
        /// 38.
        /// </summary>
        public override int ToVersion => 39;
        
        protected override void Execute()
        {
            _sqliteStorage.DropObsoleteTableFields<AppConfig>();
        }
    }
}
