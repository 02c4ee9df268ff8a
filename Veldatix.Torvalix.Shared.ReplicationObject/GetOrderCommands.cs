/*
 * Exposes the command strings for posting and creating get orders.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject;
public static class GetOrderCommands
{
    public static string Post => "GetOrderPost";
    public static string Create => "GetOrderCreate";
}
