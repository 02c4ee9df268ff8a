/*
 * Supplies this app's upgrade steps to the shared upgrade factory, and passes both storages, the
 * log repository and the app config repository on to the base. Building the steps themselves needs
 * only the SQLite storage and the log repository.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Service.DataUpgrade;
using Veldatix.Torvalix.App.Service.DataUpgrade.DataUpgradeSteps;

namespace Veldatix.Torvalix.App.Service.DataUpgrade
{
    public class UpgradeStepsFactory : UpgradeStepsFactoryBase
    {
        private readonly ISqliteStorage _storage;
        private readonly ISqliteBlobStorage _blobStorage;
        private readonly IDataUpgradeLogItemRepository _dataUpgradeLogItemRepository;

        public UpgradeStepsFactory(
                ISqliteStorage storage,
                ISqliteBlobStorage blobStorage,
                IDataUpgradeLogItemRepository dataUpgradeLogItemRepository,
                IAppConfigRepository appConfigRepository)
                : base(storage, blobStorage, dataUpgradeLogItemRepository, appConfigRepository)
        {
            _storage = storage;
            _blobStorage = blobStorage;
            _dataUpgradeLogItemRepository = dataUpgradeLogItemRepository;
        }

        protected override List<IDataUpgradeStep> GetAppUpgradeSteps()
        {
            // Each call builds a new list of new step instances, with storage creation listed
            // before the HighPrioQueueItem table migration; both steps share the same storage and
            // log repository.
            return new List<IDataUpgradeStep>
                   {
                           new InitializeAppStorage(_storage, _dataUpgradeLogItemRepository),
                           new UpgradeHighPrioQueueItem(_storage, _dataUpgradeLogItemRepository)
                   };
        }
    }
}
