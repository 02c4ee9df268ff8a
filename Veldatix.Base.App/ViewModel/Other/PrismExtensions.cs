using Prism.Events;

namespace Veldatix.Base.App.ViewModel.Other
{
    public static class PrismExtensions
    {
        /// <summary>
        /// Process-wide and cannot be cleared. Once set, MakeSafe returns the override for every
        /// option passed to it.
        /// </summary>
        private static ThreadOption? _uiThreadOptionOverride;

        public static void SetUiThreadOverride(ThreadOption threadOptionOverride)
        {
            _uiThreadOptionOverride = threadOptionOverride;
        }

        public static ThreadOption MakeSafe(this ThreadOption threadOption)
        {
            return _uiThreadOptionOverride ?? threadOption;
        }
    }
}
