/*
 * Turns a non-empty byte array into an image source whose stream factory wraps the same bytes in a
 * new MemoryStream on each call. Anything else, including an empty array, gives null.
 */
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace Veldatix.Base.App.Converters
{
    public class ByteArrayToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is byte[] bytes && bytes.Length > 0 ? ImageSource.FromStream(() => new MemoryStream(bytes)) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
