namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum MaintenanceAndRenovationStatusType
    {
        Open = 0,
        Finished = 3
    }
}
