namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum IssueStatusType
    {
        Open = 2,
        InProgress = 7,
        Finished = 17,
        Completed = Finished
    }
}
