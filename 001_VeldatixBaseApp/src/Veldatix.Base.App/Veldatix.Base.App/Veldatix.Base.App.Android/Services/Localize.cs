using Veldatix.Base.App.Service.Localization;
using Java.Util;
using System.Globalization;

namespace Veldatix.Base.App.Droid.Services
{
    public class Localize : AbstractLocalizer
    {
        protected override string GetLocaleIdentifier() 
        {
            var localeId = Locale.Default.ToString().Replace("_", "-");
            return localeId;
        }

        protected override CultureInfo[] GetAllCultures()
        {
            return CultureInfo.GetCultures(CultureTypes.AllCultures);
        }
    }
}
