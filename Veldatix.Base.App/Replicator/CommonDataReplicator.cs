/*
 * Pulls and stores the shared reference data the app needs by running a fixed list of pullers
 * (file extensions, version, app setup) followed by whatever pullers a subclass supplies. Each
 * puller carries a ShouldBeReplicated flag. A pull can first set every flag back to true, then
 * pulls only the flagged pullers, logs the elapsed time and reports the sync and the app version
 * through the user data replicator. Saving to local storage is a separate step, SaveToRepository,
 * which covers every puller whatever its flag and which a caller runs after the pull.
 */
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Service.FeatureToggles;
using System.Collections.Generic;
using System;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Interface.Other;
using System.Threading.Tasks;
using System.Diagnostics;
using Veldatix.Base.Shared.Model.Services;
using System.Linq;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Base.App.Replicator
{
    public abstract class CommonDataReplicator : ICommonDataReplicator
    {
        /// <summary>
        /// Built lazily on first access to CommonDataReplicators because it calls the abstract
        /// GetAppCommonDataReplicators; calling that from this constructor would run before the
        /// subclass constructor has set its own fields.
        /// </summary>
        private IReadOnlyList<ICommonDataPuller> _allCommonDataReplicators;
        private readonly IReadOnlyList<ICommonDataPuller> _baseCommonDataReplicators;
        private readonly IBaseFeatureController _baseFeatureController;
        private readonly ILoggerService _loggerService;
        private readonly IAppFeatureRepository _featureRepository;
        private readonly IUserDataReplicator _userDataReplicator;
        private readonly IAppConfigRepository _appConfigRepository;
        private readonly IVersionService _versionService;
        protected abstract IEnumerable<ICommonDataPuller> GetAppCommonDataReplicators();

        protected CommonDataReplicator(IBaseFeatureController baseFeatureController,
            ILoggerService loggerService,
            IAllowedFileExtensionReplicator allowedFileExtensionReplicator,
            IVersionReplicator versionReplicator,
            IAppSetupReplicator appSetupReplicator,
            IAppFeatureRepository featureRepository,
            IUserDataReplicator userDataReplicator,
            IAppConfigRepository appConfigRepository,
            IVersionService versionService)
        {
            _baseFeatureController = baseFeatureController;
            _loggerService = loggerService;
            _featureRepository = featureRepository;
            _userDataReplicator = userDataReplicator;
            _appConfigRepository = appConfigRepository;
            _versionService = versionService;

            // Base pullers always come first in the combined list, so they are pulled and saved
            // before any app-specific ones.
            _baseCommonDataReplicators = new List<ICommonDataPuller>
            {
                allowedFileExtensionReplicator,
                versionReplicator,
                appSetupReplicator
            };
        }

        public IEnumerable<ICommonDataPuller> CommonDataReplicators => _allCommonDataReplicators ??= getAllCommonDataReplicators();

        public async Task PullAsync()
        {
            await PullAsync(true);
        }

        /// <summary>
        /// With resetFilter false, flags that a caller cleared, for example on items from
        /// GetOptionalCommonDataItems, are kept, so only the items still marked are pulled; pulls
        /// run one after another in list order.
        /// </summary>
        public virtual async Task PullAsync(bool resetFilter)
        {
            tryResetFilter(resetFilter);
            var sw = Stopwatch.StartNew();

            foreach (var dataService in CommonDataReplicators)
            {
                if (dataService.ShouldBeReplicated)
                {
                    await dataService.PullAsync();
                }
            }

            _loggerService.Log(TelemetryEvent.Time(TelemetryEvent.Subjects.PullCommonData, sw.ElapsedAndStop()));

            // Runs only after every selected puller finished without throwing; an exception from a
            // puller skips the timing log, the sync push and the version update.
            _userDataReplicator.PushLastCommonDataSync();
            updateAppVersion();
        }

        public void SaveToRepository()
        {
            foreach (var dataService in CommonDataReplicators)
            {
                dataService.SaveToRepository();
            }
        }

        public IEnumerable<ICommonDataItem> GetOptionalCommonDataItems()
        {
            // Setting every flag back to true first means each optional item is offered as
            // selected, discarding earlier choices.
            tryResetFilter(true);
            return CommonDataReplicators.Where(x => x.IsOptional);
        }

        public bool IsCommonDataPulled()
        {
            // Treats the presence of any stored app feature as the sign that common data has been
            // pulled before; the predicate matches every row.
            return _featureRepository.Count(x => true) > 0;
        }

        private void updateAppVersion()
        {
            // When the user-data update feature is off, the stored AppVersion stays unchanged and
            // no version is reported.
            if (!_baseFeatureController.IsUpdateUserDataAvailable())
            {
                return;
            }

            var appConfig = _appConfigRepository.Get(false);
            appConfig.AppVersion = _versionService.Version;
            _appConfigRepository.Flush();

            // Azure-identity clients with gap sending enabled report through PushClientInformation
            // instead of PushAppVersion, so exactly one of the two pushes is sent.
            if (_baseFeatureController.IsClientInformationGapSendingAvailable() &&
                appConfig.IdentityProviderType == IdentityProviderType.Azure)
            {
                _userDataReplicator.PushClientInformation();
                return;
            }

            _userDataReplicator.PushAppVersion();
        }

        private IReadOnlyList<ICommonDataPuller> getAllCommonDataReplicators()
        {
            var commonDataReplicators = new List<ICommonDataPuller>();
            commonDataReplicators.AddRange(_baseCommonDataReplicators);
            commonDataReplicators.AddRange(GetAppCommonDataReplicators());
            return commonDataReplicators;
        }

        private void tryResetFilter(bool resetFilter)
        {
            if (!resetFilter)
            {
                return;
            }

            foreach (var commonDataService in CommonDataReplicators)
            {
                commonDataService.ShouldBeReplicated = true;
            }
        }
    }
}
