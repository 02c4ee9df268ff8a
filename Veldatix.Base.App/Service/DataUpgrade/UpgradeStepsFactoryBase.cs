/*
 * Builds the ordered list of upgrade steps: first the fixed base steps, then the app-specific
 * steps supplied by a subclass, then the base storage initialization, with each step tagged as
 * base or app. The list is then filtered against the stored database versions in AppConfig.
 */
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.DataUpgrade.UpgradeSteps;

namespace Veldatix.Base.App.Service.DataUpgrade
{
    public abstract class UpgradeStepsFactoryBase: IUpgradeStepsFactory
    {
        private readonly IDataUpgradeLogItemRepository _dataUpgradeLogItemRepository;
        private readonly ISqliteBlobStorage _sqliteBlobStorage;
        private readonly ISqliteStorage _sqliteStorage;
        private readonly AppConfig _appConfig;

        /// <summary>
        /// Subclasses return the app's own steps; these are tagged as app steps and compared
        /// against DatabaseVersionApp.
        /// </summary>
        protected abstract List<IDataUpgradeStep> GetAppUpgradeSteps();

        protected UpgradeStepsFactoryBase(ISqliteStorage sqliteStorage, ISqliteBlobStorage sqliteBlobStorage, 
            IDataUpgradeLogItemRepository dataUpgradeLogItemRepository, IAppConfigRepository appConfigRepository)
        {
            _sqliteStorage = sqliteStorage;
            _sqliteBlobStorage = sqliteBlobStorage;
            _dataUpgradeLogItemRepository = dataUpgradeLogItemRepository;
            // AppConfig is read once here, so later changes to the stored versions are not seen by
            // this instance.
            _appConfig = appConfigRepository.Get(true);
        }
        
        public List<IDataUpgradeStep> GetUpgradeSteps()
        {
            var upgradeSteps = new List<IDataUpgradeStep>();

            upgradeSteps.AddRange(setIsBaseAppUpgradeStep(getBaseUpgradeSteps(), true));
            upgradeSteps.AddRange(setIsBaseAppUpgradeStep(GetAppUpgradeSteps(), false));
            // Storage initialization is added after the app steps, and Where keeps this order.
            upgradeSteps.AddRange(setIsBaseAppUpgradeStep(new[] { getInitBaseStorageStep() }.ToList(), true));
        
            return upgradeSteps.Where(isDataUpgradeStepApplicable).ToList();
        }

        private List<IDataUpgradeStep> getBaseUpgradeSteps()
        {
            var dataUpgradeSteps = new List<IDataUpgradeStep>
            {
                new AddDataModelVersionBase(_sqliteStorage, _dataUpgradeLogItemRepository),
                new DropFieldsVxx(_sqliteStorage, _dataUpgradeLogItemRepository),
                new InitDocumentVersion(_sqliteStorage, _dataUpgradeLogItemRepository),
                new ExtendAppConfigAndQueueItem(_sqliteStorage, _dataUpgradeLogItemRepository),
            };

            return dataUpgradeSteps;
        }

        private List<IDataUpgradeStep> setIsBaseAppUpgradeStep(List<IDataUpgradeStep> dateUpgradeStepSubSet, bool isBaseUpgradeStep)
        {
            dateUpgradeStepSubSet.ForEach(step =>
            {
                step.SetIsBaseAppUpgradeStep(isBaseUpgradeStep);
            });
            
            return dateUpgradeStepSubSet;
        }

        private IDataUpgradeStep getInitBaseStorageStep()
        {
            return new InitializeBaseStorage(_sqliteStorage, _sqliteBlobStorage, _dataUpgradeLogItemRepository);
        }
        
        private bool isDatabaseInitialized()
        {
            // Queries the log table on every call, so it runs once for each step being filtered
            // while the stored version is 0.
            return _sqliteStorage.FindAll<DataUpgradeLogItem>().Any();
        }
        
        private bool isDataUpgradeStepApplicable(IDataUpgradeStep upgradeStep)
        {
            var databaseVersion = upgradeStep.IsBaseAppUpgradeStep ? _appConfig.DatabaseVersionBase : _appConfig.DatabaseVersionApp;

            // A zero version combined with existing upgrade log entries is treated as 1, so steps
            // with MinimumVersion 1 become applicable.
            if (databaseVersion == 0 && isDatabaseInitialized())
            {
                databaseVersion = 1;
            }

            // Example: with a stored base version of 35, AddDataModelVersionBase (ToVersion 30) is
            // dropped and DropFieldsVxx (1 up to 39) is kept. With a version of 0 and an empty
            // log, only steps whose MinimumVersion is 0 pass.
            return databaseVersion < upgradeStep.ToVersion && databaseVersion >= upgradeStep.MinimumVersion;
        }
    }
}
