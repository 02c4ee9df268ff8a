/*
 * A one-way multi-value converter; ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Converters
{
    /// <summary>True when every one of the bound values is true.</summary>
    public class AllTrueConverter : IMultiValueConverter
    {
        /// <summary>
        /// A null array gives false. An empty array gives true, because All holds over no items.
        /// Any value that is not a bool, null included, counts as false.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            => values != null && values.All(x => x is bool b && b);

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
