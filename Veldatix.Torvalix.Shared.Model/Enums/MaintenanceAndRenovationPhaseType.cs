/*
 * Recording phases from zero; Prerecording and Production only alias the others.
 */
namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum MaintenanceAndRenovationPhaseType
    {
        PreRecording,
        Recording,
        ProductionRecording,
        Prerecording = PreRecording,
        Production = ProductionRecording
    }
}
