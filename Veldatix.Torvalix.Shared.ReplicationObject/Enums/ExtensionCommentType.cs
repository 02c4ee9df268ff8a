/*
 * Comment categories for extension lines, values 0 to 4; Sales is the zero default.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.Enums;

public enum ExtensionCommentType
{
    Sales = 0,
    Technical = 1,
    Internal = 2,
    Instruction = 3,
    Configuration = 4
}
