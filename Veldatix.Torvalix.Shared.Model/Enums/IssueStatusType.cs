namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum IssueStatusType
    {
        /// <summary>
        /// No status here is 0, so an issue whose status was never set holds a value with no name.
        /// </summary>
        Open = 2,
        InProgress = 7,
        Finished = 17,
        Completed = Finished,
        // Names the app uses: an issue is created open, confirmed when in progress and solved or closed when finished.
        Created = Open,
        Ongoing = Open,
        Confirmed = InProgress,
        Solved = Finished,
        Closed = Finished,
        ClosedAndSigned = Finished,
        // Not a status the backend gives: issues are removed rather than marked deleted.
        Deleted = -1
    }
}
