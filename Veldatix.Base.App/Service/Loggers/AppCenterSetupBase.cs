/*
 * Starts App Center crash and analytics reporting with per-platform keys that a subclass supplies.
 * It then tags reports with a user id when one is known.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Veldatix.Base.App.Service.Loggers
{
    public abstract class AppCenterSetupBase
    {
        public abstract string IosKey { get; }
        public abstract string AndroidKey { get; }
        public abstract string UwpKey { get; }

        public void Start((bool HasIdentity, string UserId) tryGetUserIdResult)
        {
            // Joins the keys into one ios=…;android=…;uwp=… string, the multi-platform form
            // AppCenter.Start accepts.
            var appCenterKeys = $"ios={IosKey};" +
                                  $"android={AndroidKey};" +
                                  $"uwp={UwpKey}";
            AppCenter.Start(appCenterKeys, typeof(Crashes), typeof(Analytics));

            if (tryGetUserIdResult.HasIdentity) AppCenter.SetUserId(tryGetUserIdResult.UserId);
        }
    }
}
