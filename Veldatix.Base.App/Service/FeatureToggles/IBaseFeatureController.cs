/*
 * Declares one parameterless yes/no query for each optional feature or behavior of the base
 * module. Callers branch on the answers without knowing how each one is decided.
 */
namespace Veldatix.Base.App.Service.FeatureToggles
{
    public interface IBaseFeatureController
    {
        bool IsBaseModuleAvailable();
        bool IsDocumentMgtAvailable();
        bool IsNavAndProxyVersionsFeatureAvailable();
        bool IsReplicationMessageOptimizationAvailable();
        bool IsUpdateUserDataAvailable();
        bool IsBusinessCentral1401FieldLengthsAvailable();
        bool IsClientInformationGapSendingAvailable();
        bool IsUsernameInUrlDisallowed();
        bool IsJobTableBusinessCentralTableNumber();
        bool IsDocumentAndContentEndpointAvailable();
        bool IsSendingDatabaseToAzureFunctionAvailable();
        bool IsSendingDatabaseToAzureBlobStorageWithSasAvailable();
        bool IsODataForBaseAvailable();
    }
}
