namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum ChecklistFilterLevelType
    {
        ThisLevelOnly,
        ThisLevelAndBelow
    }
}
