/*
 * Fetches an app's feature list from the apps/{appCode}/appfeatures endpoint and stamps a version
 * on each entry before handing it back. Each feature is converted to the shared model, given to
 * IFeatureVersionCalculator.ApplyVersion, and converted back. The caller receives those converted
 * results rather than the deserialized objects.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Features;
using Veldatix.Base.Shared.Model.Services;

namespace Veldatix.Base.App.Communicator.Communicators
{
    public class AppFeatureCommunicator : IAppFeatureCommunicator
    {
        private readonly IFeatureVersionCalculator _featureVersionCalculator;
        private readonly IReadCommunicator _readCommunicator;

        public AppFeatureCommunicator(
            IFeatureVersionCalculator featureVersionCalculator,
            IReadCommunicator readCommunicator)
        {
            _featureVersionCalculator = featureVersionCalculator;
            _readCommunicator = readCommunicator;
        }

        public async Task<IEnumerable<AppFeature>> GetAppFeaturesAsync(string appCode)
        {
            var featuresJson = await _readCommunicator.GetRequestAsync<IEnumerable<AppFeature>>($"apps/{appCode.UrlSafe()}/appfeatures");

            return setVersion(featuresJson);
        }

        /// <summary>
        /// Builds a List, so enumerating the result again does not re-run the calculator. A null
        /// fts makes the foreach throw NullReferenceException.
        /// </summary>
        private IEnumerable<AppFeature> setVersion(IEnumerable<AppFeature> fts)
        {
            var features = new List<AppFeature>();

            foreach (var feature in fts)
            {
                var sharedFeature = feature.ConvertToSharedModel();
                _featureVersionCalculator.ApplyVersion(sharedFeature);
                features.Add(AppFeature.ConvertFromSharedModel(sharedFeature));
            }

            return features;
        }
    }
}
