/*
 * Checklist copy states; neither member is 0, so an unset field of this type names no member.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.Enums;

public enum ChecklistCopyStatusType
{
    Open = 2,
    Finished = 7
}
