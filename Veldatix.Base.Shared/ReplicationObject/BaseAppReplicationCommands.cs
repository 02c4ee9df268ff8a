/*
 * Names three replication commands as fixed strings returned from read-only static properties.
 */
namespace Veldatix.Base.Shared.ReplicationObject
{
    public static class BaseAppReplicationCommands
    {
        public static string SetDocumentContents => "BaseAppSetDocumentContents";
        public static string GetDocumentContents => "BaseAppGetDocumentContents";
        public static string PostDocumentUsage => "DocumentUsagePost";
    }
}
