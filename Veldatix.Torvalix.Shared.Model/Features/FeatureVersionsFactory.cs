/*
 * Gives the base factory this app's feature list, pairing each FeatureIdentifier instance with a
 * version number. The base type calls the overridden method; what it does with the list is decided
 * there.
 */
using System.Collections.Generic;
using Veldatix.Base.Shared.Model.Features;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Features
{
    public class FeatureVersionsFactory : Base.Shared.Model.Features.FeatureVersionsFactory
    {
        /// <summary>
        /// Builds a new list on every call, so a caller that changes it leaves the next result
        /// untouched.
        /// </summary>
        protected override List<FeatureVersion> GetAppFeatureVersions()
        {
            // Eight entries, one for each identifier; TorvalixBase and TorvalixChecklists are
            // 1.3.0 and the rest 1.0.0, and System.Version orders 1.3.0 above 1.0.0.
            return new List<FeatureVersion>
            {
                new FeatureVersion { Id = FeatureIdentifier.TorvalixBase, Version = new System.Version(1, 3, 0) },
                new FeatureVersion { Id = FeatureIdentifier.TorvalixChecklists, Version = new System.Version(1, 3, 0) },
                new FeatureVersion { Id = FeatureIdentifier.TorvalixIssues, Version = new System.Version(1, 0, 0) },
                new FeatureVersion { Id = FeatureIdentifier.TorvalixSettlementQuantities, Version = new System.Version(1, 0, 0) },
                new FeatureVersion { Id = FeatureIdentifier.TorvalixExtensions, Version = new System.Version(1, 0, 0) },
                new FeatureVersion { Id = FeatureIdentifier.TorvalixDocuments, Version = new System.Version(1, 0, 0) },
                new FeatureVersion { Id = FeatureIdentifier.TorvalixDeliveries, Version = new System.Version(1, 0, 0) },
                new FeatureVersion { Id = FeatureIdentifier.TorvalixApplications, Version = new System.Version(1, 0, 0) }
            };
        }
    }
}
