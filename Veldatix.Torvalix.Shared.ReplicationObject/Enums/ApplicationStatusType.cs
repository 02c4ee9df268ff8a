/*
 * Application states; the values skip from 3 to 7, so they are not positions in the list.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.Enums;

public enum ApplicationStatusType
{
    Open = 0,
    Released = 1,
    Approved = 2,
    Closed = 3,
    Cancelled = 7
}
