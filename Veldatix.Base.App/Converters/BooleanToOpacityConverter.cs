/*
 * Converts true to full opacity 1.0; false, null or any non-bool value gives 0.5. Converting back
 * is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Veldatix.Base.App.Converters
{
    /// <summary>Shows what is not available half transparent.</summary>
    public class BooleanToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool b && b ? 1.0 : 0.5;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
