/*
 * Exposes the command strings for application operations; AddExtraReceipt returns a value with the
 * verb placed last, so the property name and string differ in word order.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject;
public static class ApplicationCommands
{
    public static string Post => "ApplicationPost";
    public static string Create => "ApplicationCreate";
    public static string AddExtraReceipt => "ExtraReceiptAdd";
}
