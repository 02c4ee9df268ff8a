/*
 * Runs the one-time data upgrade. Unless the version updater reports the upgrade as done for the
 * app model, it logs the app and base model versions, gets the applicable steps from the steps
 * factory, runs each in the order returned, and then records completion. Completion is recorded
 * only after every step has returned, so a step that throws leaves the upgrade open and the whole
 * sequence is attempted again on the next call.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Interfaces;

namespace Veldatix.Base.App.Service.DataUpgrade
{
    public class DataUpgradeBase : IDataUpgrade
    {
        private readonly IAppModelVersionUpdater _versionUpdater;
        private readonly IUpgradeStepsFactory _upgradeStepsFactory;
        private readonly ILoggerService _loggerService;
        private readonly IAppModel _appModel;

        public DataUpgradeBase(IAppModelVersionUpdater versionUpdater, IUpgradeStepsFactory upgradeStepsFactory,
            ILoggerService loggerService, IAppModel appModel)
        {
            _versionUpdater = versionUpdater;
            _upgradeStepsFactory = upgradeStepsFactory;
            _loggerService = loggerService;
            _appModel = appModel;
        }

        public void Execute()
        {
            if (_versionUpdater.IsDataUpgradeCompleted(_appModel))
            {
                return;
            }

            _loggerService.Log(LogEventName.Miscellaneous, ("message", "ExecuteDataUpgrade"),
                ("appdatamodelversion", $"{_appModel.AppDataModelVersion()}"),
                ("basedatamodelversion", $"{_appModel.BaseDataModelVersion()}"));

            var dataUpgradeSteps = _upgradeStepsFactory.GetUpgradeSteps();

            foreach (var dataUpgradeStep in dataUpgradeSteps)
            {
                _loggerService.Log(LogEventName.Miscellaneous, ("message", "ExecuteDataUpgradeStep"),
                    ("stepid", dataUpgradeStep.Id));
                
                // Each step checks its own log entry and skips itself if it already ran, so
                // running the loop again after a failure repeats only the steps that did not
                // finish.
                dataUpgradeStep.TryExecute();
            }

            SetDataUpgradeCompleted();
        }

        /// <summary>
        /// Virtual so a subclass can change how completion is recorded.
        /// </summary>
        protected virtual void SetDataUpgradeCompleted()
        {
            _versionUpdater.SetDataUpgradeCompleted(_appModel);
        }
    }
}
