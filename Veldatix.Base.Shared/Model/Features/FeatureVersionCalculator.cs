using System;
using Veldatix.Base.Shared.Model.Models;

namespace Veldatix.Base.Shared.Model.Features
{
    /// <summary>
    /// Caps the version the backend offers for a feature at the version this app knows of it,
    /// so that the app only uses what it implements. Features the app does not list keep their version.
    /// </summary>
    public class FeatureVersionCalculator : IFeatureVersionCalculator
    {
        private readonly IFeatureVersionsFactory _featureVersionsFactory;

        public FeatureVersionCalculator(IFeatureVersionsFactory featureVersionsFactory)
        {
            _featureVersionsFactory = featureVersionsFactory;
        }

        public void ApplyVersion(AppFeature feature)
        {
            var appVersion = _featureVersionsFactory.GetFeatureVersion(feature.Id)?.Version;
            // All three parts are compared. Backend 2.3.1 against app 2.3 counts as higher and is
            // capped. new Version throws on a negative part.
            if (appVersion == null ||
                new Version(feature.MajorVersion, feature.MinorVersion, feature.HotfixVersion) <= appVersion)
            {
                return;
            }

            feature.MajorVersion = appVersion.Major;
            feature.MinorVersion = appVersion.Minor;
            // Build is -1 when the app version has only two parts; that gives hotfix 0.
            feature.HotfixVersion = Math.Max(0, appVersion.Build);
        }
    }
}
