/*
 * Reports the installed package's version as "name (code)", for example "1.2 (34)", and the
 * current process id, reading package info through the given activity.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Veldatix.Base.App.Interface.Services;

namespace Veldatix.Base.App.Droid.Services
{
    public class VersionService : IVersionService
    {
        private readonly Android.App.Activity _applicationContext;

        public VersionService(Android.App.Activity applicationContext)
        {
            _applicationContext = applicationContext;
        }
      
        public string Version => $"{packageInfo.VersionName} ({versionCode})";

        private long versionCode
        {
            get
            {
#pragma warning disable 618
                // Up to API 27 the int VersionCode is read, and later versions read
                // LongVersionCode; the obsolete warning is suppressed around this.
                return Build.VERSION.SdkInt <= BuildVersionCodes.O_MR1 ? packageInfo.VersionCode : packageInfo.LongVersionCode;
#pragma warning restore 618
            }
        }

        /// <summary>
        /// Fetched anew on every access, so Version queries the package manager twice.
        /// </summary>
        private PackageInfo packageInfo => _applicationContext.PackageManager.GetPackageInfo(_applicationContext.PackageName, 0);

        public long GetPID() => global::Android.OS.Process.MyPid();
    }
}
