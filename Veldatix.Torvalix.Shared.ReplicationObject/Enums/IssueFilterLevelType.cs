/*
 * Issue filter scope; a distinct type from ChecklistFilterLevelType, so converting between them
 * needs a cast.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.Enums;

public enum IssueFilterLevelType
{
    ThisLevelOnly = 0,
    ThisLevelAndBelow = 1
}
