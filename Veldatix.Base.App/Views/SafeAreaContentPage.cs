/*
 * Content page base that, on iOS, keeps its content inside the device's safe area insets.
 */
using Veldatix.Base.App.Interface.Other;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Veldatix.Base.App.Views
{
    public class SafeAreaContentPage : ContentPage
    {
        public SafeAreaContentPage()
        {
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }
    }
}
