/*
 * Kinds of value a checklist line can hold, with Empty as the zero default.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.Enums;

public enum ChecklistFieldType
{
    Empty = 0,
    Text = 1,
    Numeric = 2,
    Date = 3,
    Option = 4,
    DateTime = 5
}
