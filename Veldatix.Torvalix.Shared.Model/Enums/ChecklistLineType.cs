namespace Veldatix.Torvalix.Shared.Model.Enums
{
    /// <summary>
    /// Group is 0 and Line is 1, following declaration order.
    /// </summary>
    public enum ChecklistLineType
    {
        Group,
        Line
    }
}
