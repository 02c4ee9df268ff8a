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
        public DataUpgrade(IAppModelVersionUpdater versionUpdater, IUpgradeStepsFactory upgradeStepsFactory,
            ILoggerService loggerService, IAppModel appModel)
            : base(versionUpdater, upgradeStepsFactory, loggerService, appModel)
        {
        }
    }
}
