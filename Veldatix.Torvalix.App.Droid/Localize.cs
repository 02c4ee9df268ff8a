/*
 * Gives the shared localizer the Android default locale and every culture .NET knows.
 */
using Veldatix.Base.App.Service.Localization;
using System.Globalization;

namespace Veldatix.Torvalix.App.Droid
{
    public class Localize : AbstractLocalizer
    {
        protected override string GetLocaleIdentifier()
        {
            // Turns Java's en_US locale form into the en-US form that .NET culture names use.
            return Java.Util.Locale.Default.ToString().Replace("_", "-");
        }

        protected override CultureInfo[] GetAllCultures()
        {
            return CultureInfo.GetCultures(CultureTypes.AllCultures);
        }
    }
}
