/*
 * Declares the feature availability queries that AppFeatureController answers, on top of the base
 * feature controller contract; each query returns whether one feature may be used at the version
 * it requires.
 */
using Veldatix.Base.App.Service.FeatureToggles;
using Veldatix.Torvalix.Shared.Model.Enums;


namespace Veldatix.Torvalix.App.Service.FeatureToggles
{
    public interface IAppFeatureController : IBaseFeatureController
    {
        bool IsAppBaseModuleAvailable();
        bool IsChecklistsAvailable();
        bool IsAppPageDocumentTypesAvailable();
        bool IsIssuesAvailable();
        bool IsPerformanceImprovementsAvailable();
        bool IsSettlementQuantitiesAvailable();
        bool IsExtensionsAvailable();
        bool IsSendDocumentChunksAvailable();
        bool IsSignatureChecklistAvailable();
        bool IsDeliveriesAvailable();
        bool IsApplicationsAvailable();
        bool IsODataAvailable();
        bool IsChecklistDependenciesAvailable();
    }
}
