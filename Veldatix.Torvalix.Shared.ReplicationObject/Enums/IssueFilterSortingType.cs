/*
 * Sort key for issue lists; Deadline is the zero default.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.Enums;

public enum IssueFilterSortingType
{
    Deadline = 0,
    CreatedOn = 1
}
