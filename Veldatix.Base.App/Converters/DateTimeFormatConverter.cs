using System;
using System.Globalization;
using Xamarin.Forms;

namespace Veldatix.Base.App.Converters
{
    /// <summary>
    /// Shows a date in the format given as parameter (the short date by default); with
    /// ShowLastWeekDayByName, a date of the last week shows as the name of its day.
    /// </summary>
    public class DateTimeFormatConverter : IValueConverter
    {
        public bool ShowLastWeekDayByName { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // default(DateTime) counts as no date and shows as empty text.
            if (!(value is DateTime date) || date == default)
            {
                return string.Empty;
            }

            culture ??= CultureInfo.CurrentCulture;
            // Covers the past seven days including today. On a Friday, last Saturday through today
            // show day names, and the previous Friday shows a date.
            if (ShowLastWeekDayByName && date.Date > DateTime.Today.AddDays(-7) && date.Date <= DateTime.Today)
            {
                return culture.DateTimeFormat.GetDayName(date.DayOfWeek);
            }

            // The parameter is a format string; "d" gives the culture's short date.
            return date.ToString(parameter as string ?? "d", culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
