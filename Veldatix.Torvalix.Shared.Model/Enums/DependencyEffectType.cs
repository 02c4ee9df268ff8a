namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum DependencyEffectType
    {
        /// <summary>
        /// Empty, also named None, is 0 and so the default effect.
        /// </summary>
        Empty,
        ShowLine,
        HideLine,
        // Names the app uses: a line is shown when all its conditions are met, or hidden when any is.
        None = Empty,
        All = ShowLine,
        Any = HideLine
    }
}
