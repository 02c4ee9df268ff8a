namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum DependencyEffectType
    {
        Empty,
        ShowLine,
        HideLine
    }
}
