/*
 * Issue states with values 2, 7 and 17; none is 0, so an unset field names no member.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.Enums;
public enum IssueStatusType
{
    Open = 2,
    InProgress = 7,
    Finished = 17
}
