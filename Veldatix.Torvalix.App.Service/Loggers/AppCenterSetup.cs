/*
 * Supplies one App Center key string per platform (iOS, Android, UWP) by overriding three
 * properties of AppCenterSetupBase.
 */
using Veldatix.Base.App.Service.Loggers;

namespace Veldatix.Torvalix.App.Service.Loggers
{

    public class AppCenterSetup : AppCenterSetupBase
    {

        public override string IosKey => "YOUR_IOS_APP_CENTER_KEY";

        public override string AndroidKey => "YOUR_ANDROID_APP_CENTER_KEY";

        public override string UwpKey => "YOUR_UWP_APP_CENTER_KEY";

    }

}
