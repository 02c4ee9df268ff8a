/*
 * Reports whether Xamarin.Forms identifies the running device as a tablet.
 */
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Service.Other
{
    public class AppDevice
    {
        public static bool IsTablet()
        {
            return Device.Idiom == TargetIdiom.Tablet;
        }
    }
}
