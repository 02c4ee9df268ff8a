/*
 * Checklist filter scope; a distinct type from IssueFilterLevelType, so converting between them
 * needs a cast.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.Enums;

public enum ChecklistFilterLevelType
{
    ThisLevelOnly = 0,
    ThisLevelAndBelow = 1
}
