/*
 * Exposes the command string used to post a document usage.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject;

public static class DocumentUsageCommands
{
    public static string Post => "DocumentUsagePost";
}
