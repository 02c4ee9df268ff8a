/*
 * Picks a color from an enabled flag and the string parameter. "Button" gives #1E5AA0 when enabled
 * and light gray otherwise; any other parameter gives black or gray. Non-bool values count as
 * disabled.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Veldatix.Base.App.Converters
{
    /// <summary>The color of a button ("Button") or a text ("Text") that is enabled or not.</summary>
    public class IsEnabledToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isEnabled = value is bool b && b;
            if ((parameter as string) == "Button")
            {
                return isEnabled ? Color.FromHex("#1E5AA0") : Color.LightGray;
            }

            return isEnabled ? Color.Black : Color.Gray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
