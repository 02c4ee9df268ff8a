/*
 * Get-order states; values jump from 0 to 4, so they are not positions.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.Enums;
public enum GetOrderStatusType
{
    Open = 0,
    Posted = 4
}
