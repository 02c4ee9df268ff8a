/*
 * Answers whether individual app features may be used. Each query asks the base controller's
 * IsFeatureAvailable about one feature identifier and, in all but one case, a minimum version.
 * Identifiers come from the Torvalix enum and are cast to the base FeatureIdentifier type. The
 * checklist and issue queries also require IsPerformanceImprovementsAvailable.
 */
using System;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Service.FeatureToggles;
using Veldatix.Base.Shared.Model.Enums;


namespace Veldatix.Torvalix.App.Service.FeatureToggles
{
    public class AppFeatureController : BaseFeatureController, IAppFeatureController
    {
        public AppFeatureController(IAppFeatureRepository featureRepository) :
            base(featureRepository)
        {
        }

        public bool IsAppBaseModuleAvailable()
        {
            // This is the only query here that passes no minimum version, and it uses the base
            // enum's Undefined identifier.
            return IsFeatureAvailable(FeatureIdentifier.Undefined);
        }

        public bool IsChecklistsAvailable()
        {
            // Needs both TorvalixChecklists at 1.1.0 and TorvalixBase at 1.2.0; && skips the
            // second lookup when the first is already false.
            return IsFeatureAvailable((FeatureIdentifier)Torvalix.Shared.Model.Enums.FeatureIdentifier.TorvalixChecklists,new Version(1,1,0)) && IsPerformanceImprovementsAvailable();
        }
        
        public bool IsAppPageDocumentTypesAvailable()
        {
            // TorvalixBase is queried at three versions: 1.1.0 here, 1.2.0 for performance
            // improvements and 1.3.0 for OData.
            return IsFeatureAvailable((FeatureIdentifier)Torvalix.Shared.Model.Enums.FeatureIdentifier.TorvalixBase,new Version(1,1,0));
        }

        public bool IsIssuesAvailable()
        {
            return IsFeatureAvailable((FeatureIdentifier)Torvalix.Shared.Model.Enums.FeatureIdentifier.TorvalixIssues, new Version(1, 0, 0)) && IsPerformanceImprovementsAvailable();
        }
        
        public bool IsPerformanceImprovementsAvailable()
        {
            return IsFeatureAvailable((FeatureIdentifier)Torvalix.Shared.Model.Enums.FeatureIdentifier.TorvalixBase,new Version(1,2,0));
        }

        public bool IsSettlementQuantitiesAvailable()
        {
            // The cast keeps the Torvalix identifier's numeric value, so the base
            // FeatureIdentifier enum need not declare a member with that name.
            return IsFeatureAvailable((FeatureIdentifier)Torvalix.Shared.Model.Enums.FeatureIdentifier.TorvalixSettlementQuantities, new Version(1, 0, 0));
        }

        public bool IsExtensionsAvailable()
        {
            return IsFeatureAvailable((FeatureIdentifier)Torvalix.Shared.Model.Enums.FeatureIdentifier.TorvalixExtensions, new Version(1, 0, 0));
        }

        public bool IsSendDocumentChunksAvailable()
        {
            return IsFeatureAvailable((FeatureIdentifier)Torvalix.Shared.Model.Enums.FeatureIdentifier.TorvalixDocuments, new Version(1, 0, 0));
        }

        public bool IsSignatureChecklistAvailable()
        {
            // Unlike IsChecklistsAvailable, this adds no performance-improvements check; it needs
            // only TorvalixChecklists at 1.2.0.
            return IsFeatureAvailable((FeatureIdentifier)Torvalix.Shared.Model.Enums.FeatureIdentifier.TorvalixChecklists,new Version(1,2,0));
        }

        public bool IsDeliveriesAvailable()
        {
            return IsFeatureAvailable((FeatureIdentifier)Torvalix.Shared.Model.Enums.FeatureIdentifier.TorvalixDeliveries,new Version(1,0,0));
        }

        public bool IsApplicationsAvailable()
        {
            return IsFeatureAvailable((FeatureIdentifier)Torvalix.Shared.Model.Enums.FeatureIdentifier.TorvalixApplications,new Version(1,0,0));
        }

        public bool IsODataAvailable()
        {
            return IsFeatureAvailable((FeatureIdentifier) Torvalix.Shared.Model.Enums.FeatureIdentifier.TorvalixBase,
                new Version(1, 3, 0));
        }
        
        public bool IsChecklistDependenciesAvailable()
        {
            return IsFeatureAvailable((FeatureIdentifier)Torvalix.Shared.Model.Enums.FeatureIdentifier.TorvalixChecklists,new Version(1,3,0));
        }
    }
}
