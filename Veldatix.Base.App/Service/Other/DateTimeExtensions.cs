/*
 * Formats dates for display: the start of a date's week, a month-day text with an abbreviated
 * month name, and relative labels showing "today", a weekday name within six days, a month-day, or
 * a short date for other years.
 */
using System;
using System.Globalization;
using Veldatix.Base.App.Interface.Services;

namespace Veldatix.Base.App.Service.Other
{
    public static class DateTimeExtensions
    {
        public static DateTime GetFirstDateOfWeek(this DateTime dateInWeek, DayOfWeek firstDayOfWeek)
        {
            // Example: a Thursday with Monday first gives 1 - 4 = -3, so three days back. A Sunday
            // with Monday first gives 1 - 0 = 1 > 0, so 1 - 7 = -6 and the previous Monday. The
            // time of day is kept.
            var diff = firstDayOfWeek - dateInWeek.DayOfWeek;
            return dateInWeek.AddDays(diff > 0 ? diff - 7 : diff);
        }

        public static string ToAbbreviatedMonthDayString(this DateTime date, ILocalize localize)
        {
            // The pattern comes from the region culture and the names from the translation
            // culture. The full month name is then swapped for the abbreviation, so "March 5"
            // becomes "Mar 5" in English. If the pattern gives no full month name, Replace leaves
            // the text unchanged.
            var abbreviatedMonthDayString = date.ToString(localize.RegionCultureInfo.DateTimeFormat.MonthDayPattern, localize.TranslationCultureInfo);

            return abbreviatedMonthDayString.Replace(localize.TranslationCultureInfo.DateTimeFormat.GetMonthName(date.Month),
                                                     localize.TranslationCultureInfo.DateTimeFormat.GetAbbreviatedMonthName(date.Month));
        }

        public static string ToConvertedDayNameFormat(this DateTime dateTime,
                                                      DateTime today,
                                                      CultureInfo language,
                                                      CultureInfo region,
                                                      bool showPreviousWeekdaysByName,
                                                      string todayTrans,
                                                      bool showTime = true)
        {
            var regionFormat = region.DateTimeFormat;
            string convertedDayNameFormat;

            // DateTime.MinValue stands for "no date" and gives an empty string.
            if (dateTime.Date == DateTime.MinValue.Date)
            {
                convertedDayNameFormat = String.Empty;
            }
            else if (dateTime.Year != today.Year)
            {
                // Any other year gets the short date, even when close: 30 December seen on 2
                // January shows a short date, not a weekday.
                convertedDayNameFormat = dateTime.ToString(regionFormat.ShortDatePattern, language);
            }
            else
            {
                // The six previous days, after today minus 7 and before today, get weekday names
                // only when the flag is set; otherwise they fall to the month-day branch. The time
                // uses the region's short time pattern and format.
                if (showPreviousWeekdaysByName && dateTime.Date > today.AddDays(-7).Date && dateTime.Date < today.Date)
                {
                    convertedDayNameFormat = language.DateTimeFormat.GetDayName(dateTime.DayOfWeek)
                                           + (showTime ? ", " + dateTime.ToString(regionFormat.ShortTimePattern, regionFormat) : String.Empty);
                }
                else if (dateTime.Date == today.Date)
                {
                    convertedDayNameFormat = todayTrans
                                           + (showTime ? ", " + dateTime.ToString(regionFormat.ShortTimePattern, regionFormat) : String.Empty);
                }
                else if (dateTime.Date < today.AddDays(7).Date && dateTime.Date > today.Date)
                {
                    convertedDayNameFormat = language.DateTimeFormat.GetDayName(dateTime.DayOfWeek)
                                           + (showTime ? ", " + dateTime.ToString(regionFormat.ShortTimePattern, regionFormat) : String.Empty);
                }
                else
                {
                    // Same year but seven or more days away, in either direction.
                    convertedDayNameFormat = dateTime.ToString(regionFormat.MonthDayPattern, language);
                }
            }

            return convertedDayNameFormat;
        }
    }
}
