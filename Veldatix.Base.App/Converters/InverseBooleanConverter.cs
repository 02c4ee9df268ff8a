/*
 * Negates a bool in both directions. Null or any non-bool value counts as false and so gives true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Veldatix.Base.App.Converters
{
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }
}
