/*
 * Looks up an enum value's display text in the IEnumDictionary resolved from the Prism container.
 * It falls back to the enum's name when there is no current app or the lookup gives null. Non-enum
 * values show their ToString, and null stays null.
 */
using System;
using System.Globalization;
using Veldatix.Base.App.Interface.Other;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;

namespace Veldatix.Base.App.Converters
{
    /// <summary>Shows an enum value in the user's language.</summary>
    public class EnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Enum e ? PrismApplicationBase.Current?.Container.Resolve<IEnumDictionary>()[e] ?? e.ToString() : value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
