namespace Veldatix.Base.Shared.Model.Enums
{
    public enum DocumentUsageType
    {
        // An issue's pinpoint on a drawing: written by the pinpoint page, read by the drawings and pinpoint tabs.
        Main = 0,
        /// <summary>
        /// These aliases share 0, so one switch cannot have case labels for two of them, and
        /// ToString may return any of the names.
        /// </summary>
        Link = Main,
        Pinpoint = Main,
        IssueDrawing = Main,
        // A photo of an issue: taken before it is solved (also when the issue is made) or after.
        BeforePhoto = 5,
        IssuePhoto = BeforePhoto,
        AfterPhoto = 6,
        RegistrationDrawings = 7
    }
}
