/*
 * Downloads the feature list for the app named by the subclass, filters and versions it, detects
 * whether it differs from what is stored, and then replaces the stored features. PullAsync fills
 * _appFeatures and sets AreFeaturesChanged by comparing against the repository. That comparison
 * only means something when PullAsync runs before SaveToRepository, which deletes the old rows.
 * SaveToRepository inserts the pulled list, logs one info event per feature and clears the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Features;
using Microsoft.AppCenter;

namespace Veldatix.Base.App.Replicator.ItemReplicators
{
    public abstract class AppFeatureReplicator
    {
        private readonly IAppFeatureCommunicator _appFeatureCommunicator;
        private readonly IAppFeatureRepository _appFeatureRepository;
        private readonly IFeatureVersionCalculator _featureVersionCalculator;
        private readonly ILoggerService _loggerService;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        private bool _areFeaturesChanged;
        private List<Model.Models.AppFeature> _appFeatures;

        /// <summary>
        /// Supplied by each subclass and passed to the communicator, so it decides which app's
        /// features are downloaded.
        /// </summary>
        protected abstract string AppName { get; }

        protected AppFeatureReplicator(IAppFeatureCommunicator appFeatureCommunicator, IAppFeatureRepository appFeatureRepository,
            IFeatureVersionCalculator featureVersionCalculator, ILoggerService loggerService)
        {
            _appFeatureRepository = appFeatureRepository;
            _featureVersionCalculator = featureVersionCalculator;
            _loggerService = loggerService;
            _appFeatureCommunicator = appFeatureCommunicator;
        }

        public bool IsOptional => false;

        public string ItemsName => _res.AppFeatures;

        public bool ShouldBeReplicated { get; set; }

        public bool AreFeaturesChanged => _areFeaturesChanged;

        public async Task PullAsync()
        {
            // A new list is built on each pull, so features from an earlier pull are not carried
            // over.
            _appFeatures = new List<Model.Models.AppFeature>();
            var appFeatures = await _appFeatureCommunicator.GetAppFeaturesAsync(AppName);
            foreach (var appFeature in appFeatures)
            {
                var sharedAppFeature = appFeature.ConvertToSharedModel();
                // Each feature is converted to the shared model so the version calculator can set
                // its version before the Id check and the conversion back.
                _featureVersionCalculator.ApplyVersion(sharedAppFeature);
                // Features whose Id equals the name of FeatureIdentifier.Undefined are dropped;
                // every other Id is kept.
                if (sharedAppFeature.Id !=  FeatureIdentifier.Undefined.ToString())
                {
                    _appFeatures.Add(Model.Models.AppFeature.ConvertFromSharedModel(sharedAppFeature));
                }
            }

            _areFeaturesChanged = calcFeaturesChanged(_appFeatures);
        }

        public void SaveToRepository()
        {
            _appFeatureRepository.DeleteAll();
            if (_appFeatures != null && _appFeatures.Any())
            {
                _appFeatureRepository.InsertSet(_appFeatures, InsertOptions.None);
                logAppFeatures(_appFeatures);
                // Clearing after the insert means a second save without a new pull leaves the
                // table empty.
                _appFeatures.Clear();
            }
        }

        /// <summary>
        /// Returns true when the repository holds no features at all, even if the pulled list is
        /// empty too. Otherwise it returns true as soon as one side has a feature the other lacks,
        /// using the model's equality. Example: stored {A, B} and pulled {A} pass the first check
        /// but fail the second, giving true; stored {A} and pulled {A} give false.
        /// </summary>
        private bool calcFeaturesChanged(List<Model.Models.AppFeature> appFeatures)
        {
            var oldFeatures = _appFeatureRepository.FindAll().ToList();
            if (oldFeatures.Any())
            {
                if (appFeatures.Any(ft => !oldFeatures.Contains(ft)))
                {
                    return true;
                }

                if (oldFeatures.Any(ft => !appFeatures.Contains(ft)))
                {
                    return true;
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        private void logAppFeatures(List<Model.Models.AppFeature> appFeatures)
        {
            foreach (var appFeature in appFeatures)
            {
                _loggerService.Log(new LogEvent(LogEventName.Miscellaneous,
                    new Shared.Model.Services.AdditionalInformation().AddMessage("appfeatures")
                        .AddInformation("id", appFeature.Id)
                        .AddInformation("version",
                            $"{appFeature.MajorVersion}.{appFeature.MinorVersion}.{appFeature.HotfixVersion}"),
                    LogLevel.Info));
            }
        }
    }
}
