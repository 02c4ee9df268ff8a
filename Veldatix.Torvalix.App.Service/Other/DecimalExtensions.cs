/*
 * Formats decimals as amounts in the app's region culture, using the currency layout without any
 * currency symbol.
 */
using Veldatix.Base.App.Interface.Services;
using Prism.Ioc;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Service.Other
{
    public static class DecimalExtensions
    {
        public static string ToCurrency(this decimal? value)
        {
            if (!value.HasValue) return string.Empty;

            var numberFormat = (Application.Current as Prism.PrismApplicationBase).Container.Resolve<ILocalize>().RegionCultureInfo.NumberFormat;
            // Blanking the symbol keeps the culture's currency grouping, decimals and negative
            // pattern. Any space the pattern placed before the number would then lead the text,
            // which TrimStart removes.
            numberFormat.CurrencySymbol = "";
            return string.Format(numberFormat, "{0:C}", value).TrimStart();
        }

        public static string ToCurrency(this decimal value)
        {
            return ToCurrency((decimal?)value);
        }
    }
}
