/*
 * Phases of maintenance and renovation work, with PreRecording as the zero default.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.Enums;

public enum MaintenanceAndRenovationPhaseType
{
    PreRecording = 0,
    Recording = 1,
    ProductionRecording = 2
}
