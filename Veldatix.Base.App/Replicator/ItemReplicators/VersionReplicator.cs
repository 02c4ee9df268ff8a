/*
 * Reads the back office and proxy version numbers from the server and copies them into the stored
 * app configuration. PullAsync asks only when the versions feature is available and keeps the
 * result in _entity. SaveToRepository logs the two values and writes them into the configuration,
 * and leaves the configuration unchanged when nothing was pulled.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.FeatureToggles;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.Shared.Model.Services;
using Microsoft.AppCenter;

namespace Veldatix.Base.App.Replicator.ItemReplicators
{
    public class VersionReplicator : IVersionReplicator
    {
        private readonly IBaseFeatureController _baseFeatureController;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        private readonly IVersionCommunicator _versionCommunicator;
        private readonly IAppConfigRepository _appConfigRepository;
        private readonly ILoggerService _loggerService;

        /// <summary>
        /// Used only for its NavVersion and ProxyVersion values and never saved as a row itself. It
        /// keeps the last pulled values when a later pull is skipped.
        /// </summary>
        private AppConfig _entity;

        public VersionReplicator(IBaseFeatureController featureController, IVersionCommunicator versionCommunicator,
            IAppConfigRepository appConfigRepository, ILoggerService loggerService)
        {
            _baseFeatureController = featureController;
            _versionCommunicator = versionCommunicator;
            _appConfigRepository = appConfigRepository;
            _loggerService = loggerService;
        }

        public bool IsOptional => false;

        public string ItemsName => _res.Versions;

        public bool ShouldBeReplicated { get; set; }

        public async Task PullAsync()
        {
            if (_baseFeatureController.IsNavAndProxyVersionsFeatureAvailable())
            {
                _entity = await _versionCommunicator.GetProxyAndNavVersions();
            }
        }

        public void SaveToRepository()
        {
            if (_entity != null)
            {
                logVersions(_entity);
                var appConfig = _appConfigRepository.Get(false);
                // Only these two fields are copied onto the stored configuration, so its other
                // settings are kept; Flush then writes the change.
                appConfig.NavVersion = _entity.NavVersion;
                appConfig.ProxyVersion = _entity.ProxyVersion;
                _appConfigRepository.Flush();
            }
        }

        private void logVersions(AppConfig entity)
        {
            // One info event carries both versions in a single text value.
            _loggerService.Log(new LogEvent(LogEventName.Miscellaneous,
                new AdditionalInformation().AddMessage("versions")
                    .AddInformation("data", $"proxy:{entity.ProxyVersion}, Backoffice ERP:{entity.NavVersion}"),
                LogLevel.Info));
        }
    }
}
