/*
 * Answers whether app features are enabled by mapping each question to a feature identifier and,
 * for most, a minimum version. Each one then delegates to the base class checks against the stored
 * feature records.
 */
using System;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Base.App.Service.FeatureToggles
{
    public class BaseFeatureController : FeatureControllerBase, IBaseFeatureController
    {
        public BaseFeatureController(IAppFeatureRepository featureRepository)
            : base(featureRepository)
        {
        }

        public bool IsBaseModuleAvailable()
        {
            return IsFeatureAvailable(FeatureIdentifier.Base);
        }

        public bool IsDocumentMgtAvailable()
        {
            return IsFeatureAvailable(FeatureIdentifier.DocumentManagement);
        }

        /// <summary>
        /// Same check as IsBaseModuleAvailable: Base must be released, at any version.
        /// </summary>
        public bool IsNavAndProxyVersionsFeatureAvailable()
        {
            return IsFeatureAvailable(FeatureIdentifier.Base);
        }

        public bool IsReplicationMessageOptimizationAvailable()
        {
            // Passes for a released Base feature at 1.5.1 or later; 1.5.0 fails, 1.6.0 passes.
            return IsFeatureAvailable(FeatureIdentifier.Base, new Version(1, 5, 1));
        }

        public bool IsUpdateUserDataAvailable()
        {
            return IsFeatureAvailable(FeatureIdentifier.Base, new Version(1, 6, 0));
        }

        public bool IsBusinessCentral1401FieldLengthsAvailable()
        {
            // Even a 1.0.0 minimum still requires the FieldLengths record to exist and be
            // released.
            return IsFeatureAvailable(FeatureIdentifier.FieldLengths, new Version(1, 0, 0));
        }
        
        public bool IsClientInformationGapSendingAvailable()
        {
            return IsFeatureAvailable(FeatureIdentifier.GapBase, new Version(1, 3, 0));
        }

        public bool IsUsernameInUrlDisallowed()
        {
            // The int overload fills build with 0, so this equals passing new Version(1, 4, 0).
            return IsFeatureAvailable(FeatureIdentifier.GapBase, 1, 4, 0);
        }

        public bool IsJobTableBusinessCentralTableNumber()
        {
            return IsFeatureAvailable(FeatureIdentifier.BusinessCentral, new Version(1, 0, 0));
        }

        public bool IsDocumentAndContentEndpointAvailable()
        {
            return IsFeatureAvailable(FeatureIdentifier.BaseProxyBackofficeAgnostic, 1, 0, 0);
        }

        public bool IsSendingDatabaseToAzureFunctionAvailable()
        {
            // Three BaseProxyBackofficeAgnostic versions gate successive abilities at 1.0.0, 1.1.0
            // and 1.2.0, so a record at 1.1.x enables this and the document endpoint but not the
            // SAS upload.
            return IsFeatureAvailable(FeatureIdentifier.BaseProxyBackofficeAgnostic, 1, 1, 0);
        }

        public bool IsSendingDatabaseToAzureBlobStorageWithSasAvailable()
        {
            return IsFeatureAvailable(FeatureIdentifier.BaseProxyBackofficeAgnostic, 1, 2, 0);
        }

        public bool IsODataForBaseAvailable()
        {
            return IsFeatureAvailable(FeatureIdentifier.Base, 1, 7, 0);
        }
    }
}
