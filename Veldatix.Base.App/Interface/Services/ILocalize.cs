using System.Globalization;

namespace Veldatix.Base.App.Interface.Services
{
    /// <summary>
    /// Parse and format numbers with RegionCultureInfo, not TranslationCultureInfo, because the two
    /// can differ.
    /// </summary>
    public interface ILocalize
    {
        /// <summary>
        /// Returns the device information of the locale which is being used
        /// for the translations. This aligns to the DeviceLocale field in AppState.
        /// </summary>
        CultureInfo TranslationCultureInfo { get; }

        /// <summary>
        /// Returns the device information of the locale that is being used for the
        /// region-specific formatting (such as currency, dates, and numbers).
        /// </summary>
        CultureInfo RegionCultureInfo { get; }

        /// <summary>
        /// Returns the NAV compatible Language ID which is being used for the region-specific
        /// formatting (such as currency, dates, and numbers). This aligns to the RegionLanguageId
        /// field in AppState.
        /// </summary>
        /// <returns></returns>
        int GetNavCompatibleLcid();
    }
}
