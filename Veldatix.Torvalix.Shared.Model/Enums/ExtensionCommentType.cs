/*
 * Comment categories on extension lines, numbered zero to four in order.
 */
namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum ExtensionCommentType
    {
        Sales,
        Technical,
        Internal,
        Instruction,
        Configuration
    }
}
