/*
 * Chooses what recording is based on; Plot is the zero default.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.Enums;

public enum RecordingProcessBasedOnType
{
    Plot = 0,
    SettlementQuantity = 1
}
