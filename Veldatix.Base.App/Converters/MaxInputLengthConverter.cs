/*
 * Ignores the bound value and returns the length that IMaxInputLength gives for the field name
 * passed as parameter. It resolves the service on every call, so PrismApplicationBase.Current must
 * already be set.
 */
using System;
using System.Globalization;
using Veldatix.Base.App.Interface.Services;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;

namespace Veldatix.Base.App.Converters
{
    /// <summary>The maximum input length of the field named as parameter.</summary>
    public class MaxInputLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return PrismApplicationBase.Current.Container.Resolve<IMaxInputLength>().Get(parameter as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
