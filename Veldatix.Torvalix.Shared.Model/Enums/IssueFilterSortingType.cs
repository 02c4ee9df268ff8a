/*
 * Issue sort keys; SolutionDeadline is the same value as Deadline.
 */
namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum IssueFilterSortingType
    {
        Deadline,
        CreatedOn,
        SolutionDeadline = Deadline
    }
}
