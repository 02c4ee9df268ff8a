/*
 * Exposes the command string used to post a project.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject;

public static class ProjectCommands
{
    public static string Post => "ProjectPost";
}
