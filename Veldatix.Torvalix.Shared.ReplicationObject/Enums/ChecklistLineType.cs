/*
 * Tells whether a checklist line is a group or a line; Group is the zero default.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.Enums;

public enum ChecklistLineType
{
    Group = 0,
    Line = 1
}
