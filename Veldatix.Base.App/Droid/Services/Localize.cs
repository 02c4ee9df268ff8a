/*
 * Android localizer that reports the current UI culture's name, such as "en-US", as the locale id
 * and offers every culture .NET knows.
 */
using Veldatix.Base.App.Service.Localization;
using System.Globalization;

namespace Veldatix.Base.App.Droid.Services
{
    public class Localize : AbstractLocalizer
    {
        protected override string GetLocaleIdentifier() 
        {
            var localeId = CultureInfo.CurrentUICulture.Name;
            return localeId;
        }

        protected override CultureInfo[] GetAllCultures()
        {
            return CultureInfo.GetCultures(CultureTypes.AllCultures);
        }
    }
}
