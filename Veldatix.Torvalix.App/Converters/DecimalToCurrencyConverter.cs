/*
 * Converts between a nullable decimal and its text for a binding, with the ToCurrency extension
 * doing the formatting.
 */
using System;
using System.Globalization;
using Veldatix.Torvalix.App.Service.Other;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Converters
{
    /// <summary>Shows an amount in the currency format of the app.</summary>
    public class DecimalToCurrencyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => ((decimal?)value).ToCurrency();

        /// <summary>
        /// Parses back from text with the binding's culture and any number style. It gives null
        /// when the value is not a string or does not parse.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => decimal.TryParse(value as string, NumberStyles.Any, culture, out var result) ? result : (decimal?)null;
    }
}
