using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Service.DataUpgrade;

namespace Veldatix.Torvalix.App.Service.DataUpgrade
{
    /// <summary>
    /// Runs the upgrade steps of the base and of this app once for each new data model version.
    /// </summary>
    public class DataUpgrade : DataUpgradeBase
    {
        private readonly IAppConfigRepository _appConfigRepository;
        private readonly IAppModel _appModel;

        public DataUpgrade(IAppModelVersionUpdater versionUpdater, IUpgradeStepsFactory upgradeStepsFactory,
            ILoggerService loggerService, IAppModel appModel, IAppConfigRepository appConfigRepository)
            : base(versionUpdater, upgradeStepsFactory, loggerService, appModel)
        {
            _appConfigRepository = appConfigRepository;
            _appModel = appModel;
        }

        protected override void SetDataUpgradeCompleted()
        {
            // The base completes its own bookkeeping first. Only then are the new versions copied
            // into the cached configuration, which the comment below explains.
            base.SetDataUpgradeCompleted();

            // The app's cached configuration was read before the upgrade; it takes the new versions too,
            // so that writing it back later keeps them.
            var appConfig = _appConfigRepository.Get(true);
            appConfig.DatabaseVersionBase = _appModel.BaseDataModelVersion();
            appConfig.DatabaseVersionApp = _appModel.AppDataModelVersion();
        }
    }
}
