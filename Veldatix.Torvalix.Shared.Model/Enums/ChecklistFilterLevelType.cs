/*
 * Filter depth for checklists; the long alias equals ThisLevelAndBelow.
 */
namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum ChecklistFilterLevelType
    {
        ThisLevelOnly,
        ThisLevelAndBelow,
        WITH_PLANNINGSTREETS_WITH_DISTRIBUTIONS = ThisLevelAndBelow
    }
}
