/*
 * Checks feature availability against the feature repository, either by release state alone or by
 * release state plus a minimum major.minor.hotfix version.
 */
using System;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Base.App.Service.FeatureToggles
{
    public class FeatureControllerBase
    {
        private readonly IAppFeatureRepository _featureRepository;

        public FeatureControllerBase(IAppFeatureRepository featureRepository)
        {
            _featureRepository = featureRepository;
        }

        /// <summary>
        /// Ignores version: any record with this identifier name and Released state is enough.
        /// </summary>
        protected bool IsFeatureAvailable(FeatureIdentifier featureIdentifier)
        {
            string id = featureIdentifier.ToString();
            return _featureRepository.Exists(e => e.Id == id
                                                                          && e.State == FeatureState.Released);
        }

        protected bool IsFeatureAvailable(FeatureIdentifier featureIdentifier, int major, int minor, int build = 0)
        {
            return IsFeatureAvailable(featureIdentifier, new Version(major, minor, build));
        }

        protected bool IsFeatureAvailable(FeatureIdentifier featureIdentifier, Version minimalVersion)
        {
            // A missing record or a state other than Released returns false before versions are
            // compared.
            bool featureAvailable = _featureRepository.TryGet(featureIdentifier.ToString(),out Model.Models.AppFeature feature);
            if (!featureAvailable)
            {
                return false;
            }

            if (feature.State != FeatureState.Released)
            {
                return false;
            }

            // Stored major, minor and hotfix form the version, e.g. 1.4.2 against a 1.4.0 minimum
            // gives true, 1.3.9 gives false.
            var version = new Version(feature.MajorVersion, feature.MinorVersion, feature.HotfixVersion);

            return version >= minimalVersion;
        }
    }
}
