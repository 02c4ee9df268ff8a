/*
 * Returns the Url of any WebNavigationEventArgs, which covers both navigating and navigated args,
 * and null for anything else. It suits WebViewNavigationBehavior's Converter.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Veldatix.Base.App.Converters
{
    /// <summary>Gives the address a web view navigates to.</summary>
    public class NavigationEventArgsUrlConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (value as WebNavigationEventArgs)?.Url;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
