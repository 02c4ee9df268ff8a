namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum MaintenanceAndRenovationStatusType
    {
        /// <summary>
        /// Open is 0, so a plot or line whose status was never set reads as Open.
        /// </summary>
        Open = 0,
        Finished = 3,
        // Names the app uses for a plot whose recording is still open, so can be edited.
        NotStarted = Open,
        Edit = Open,
        Yes = Open
    }
}
