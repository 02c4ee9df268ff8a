namespace Veldatix.Base.Shared.Model.Enums
{
    public enum DocumentUsageType
    {
        Main = 0,
        Link = 1,
        Pinpoint = 2,
        IssuePhoto = 3,
        IssueDrawing = 4,
        BeforePhoto = 5,
        AfterPhoto = 6,
        RegistrationDrawings = 7
    }
}
