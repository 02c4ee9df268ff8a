/*
 * Maintenance and renovation states; Finished is 3, not 1, so values are not positions.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.Enums;

public enum MaintenanceAndRenovationStatusType
{
    Open = 0,
    Finished = 3
}
