/*
 * Typed get and set extension methods over Xamarin.Essentials IPreferences. Each setting is stored
 * under a constant key equal to its own name. Defaults apply when a key has never been written:
 * false for most flags, true for IsLogOutDoneManually and pull-to-refresh, 0 for the
 * authentication status, and an empty string for the device id. The verbose-logging and event-log
 * flags also have static overloads that use the static Preferences class directly, for callers
 * without an IPreferences instance; these read and write the same keys.
 */
using Veldatix.Base.App.Model.Enums;
using Xamarin.Essentials.Interfaces;

namespace Veldatix.Base.App.Service.Other
{
    public static class PreferenceExtension
    {
        private const string AuthenticationStatus = nameof(AuthenticationStatus);
        private const string IsLogOutDoneManually = nameof(IsLogOutDoneManually);
        private const string IsDeveloperModeEnabled = nameof(IsDeveloperModeEnabled);
        private const string IsVerboseLoggingEnabled = nameof(IsVerboseLoggingEnabled);
        private const string IsLogToEventLogEnabled = nameof(IsLogToEventLogEnabled);
        private const string ShouldHttpClientCloseConnection = nameof(ShouldHttpClientCloseConnection);
        private const string ShouldLog401s = nameof(ShouldLog401s);
        private const string ShouldShowErrorDetails = nameof(ShouldShowErrorDetails);
        /// <summary>
        /// Internal rather than private, so other code in the assembly can use the same key.
        /// </summary>
        internal const string DeviceId = "DeviceId";



        /// <summary>
        /// Stored as an int. When nothing is stored, the default 0 is cast to whichever
        /// AuthenticationStatus member has value 0.
        /// </summary>
        public static AuthenticationStatus GetAuthenticationStatus(this IPreferences p) => (AuthenticationStatus)p.Get(AuthenticationStatus, 0);

        public static void SetAuthenticationStatus(this IPreferences p, AuthenticationStatus value) => p.Set(AuthenticationStatus, (int)value);

        /// <summary>
        /// Defaults to true when the key has never been written.
        /// </summary>
        public static bool GetIsLogOutDoneManually(this IPreferences p) => p.Get(IsLogOutDoneManually, true);

        public static void SetIsLogOutDoneManually(this IPreferences p, bool value) => p.Set(IsLogOutDoneManually, value);

        public static bool GetIsDeveloperModeEnabled(this IPreferences p) => p.Get(IsDeveloperModeEnabled, false);

        public static void SetIsDeveloperModeEnabled(this IPreferences p, bool value) => p.Set(IsDeveloperModeEnabled, value);

        /// <summary>
        /// The predicate runs only when developer mode is on, because &amp;&amp; short-circuits.
        /// For example, p.GetDeveloperSetting(x =&gt; x.GetShouldShowErrorDetails()) is false with
        /// developer mode off, even if that flag is true.
        /// </summary>
        public static bool GetDeveloperSetting(this IPreferences p, System.Func<IPreferences, bool> predicate)
        {
            return p.GetIsDeveloperModeEnabled() && predicate(p);
        }

        public static bool GetIsVerboseLoggingEnabled(this IPreferences p) => p.Get(IsVerboseLoggingEnabled, false);

        /// <summary>
        /// Static overload that reads the same key through Xamarin.Essentials.Preferences, without
        /// an IPreferences instance.
        /// </summary>
        public static bool GetIsVerboseLoggingEnabled() => Xamarin.Essentials.Preferences.Get(IsVerboseLoggingEnabled, false);

        public static void SetIsVerboseLoggingEnabled(this IPreferences p, bool value) => p.Set(IsVerboseLoggingEnabled, value);

        public static void SetIsVerboseLoggingEnabled(bool value) => Xamarin.Essentials.Preferences.Set(IsVerboseLoggingEnabled, value);

        public static bool GetIsLogToEventLogEnabled(this IPreferences p) => p.Get(IsLogToEventLogEnabled, false);

        public static bool GetIsLogToEventLogEnabled() => Xamarin.Essentials.Preferences.Get(IsLogToEventLogEnabled, false);

        public static void SetIsLogToEventLogEnabled(this IPreferences p, bool value) => p.Set(IsLogToEventLogEnabled, value);

        public static void SetIsLogToEventLogEnabled(bool value) => Xamarin.Essentials.Preferences.Set(IsLogToEventLogEnabled, value);

        public static bool GetShouldHttpClientCloseConnection(this IPreferences p) => p.Get(ShouldHttpClientCloseConnection, false);

        public static void SetShouldHttpClientCloseConnection(this IPreferences p, bool value) => p.Set(ShouldHttpClientCloseConnection, value);

        public static bool GetShouldLog401s(this IPreferences p) => p.Get(ShouldLog401s, false);

        public static void SetShouldLog401s(this IPreferences p, bool value) => p.Set(ShouldLog401s, value);

        public static bool GetShouldShowErrorDetails(this IPreferences p) => p.Get(ShouldShowErrorDetails, false);

        public static void SetShouldShowErrorDetails(this IPreferences p, bool value) => p.Set(ShouldShowErrorDetails, value);

        /// <summary>
        /// The key is built per page: pageName "Orders" gives "shouldShowIndicatorOnOrders". A page
        /// that has never been set defaults to true.
        /// </summary>
        public static bool GetIsPullToRefreshVisible(this IPreferences p, string pageName) => p.Get($"shouldShowIndicatorOn{pageName}", true);

        public static void SetIsPullToRefreshVisible(this IPreferences p, string pageName, bool value) => p.Set($"shouldShowIndicatorOn{pageName}", value);
        /// <summary>
        /// Returns an empty string when no device id has been stored.
        /// </summary>
        public static string GetDeviceId(this IPreferences p) => p.Get(DeviceId, string.Empty);

        public static void SetDeviceId(this IPreferences p, string deviceId) => p.Set(DeviceId, deviceId);
    }
}
