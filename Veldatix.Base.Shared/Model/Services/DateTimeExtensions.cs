/*
 * Turns a date-time into a colon-free UTC string, or cuts it to the minute.
 */
using System;

namespace Veldatix.Base.Shared.Model.Services
{
    public static class DateTimeExtensions
    {
       /// <summary>
       /// ToUniversalTime treats an Unspecified kind as local time before formatting.
       /// </summary>
       public static string UrlSafe(this DateTime source) 
           => source.ToUniversalTime().ToString("yyyy-MM-ddTHHmmss");

       public static DateTime TruncateSeconds(this DateTime source) 
           => truncateDateTime(source, TimeSpan.TicksPerMinute);

       private static DateTime truncateDateTime(DateTime source, long ticks) 
           => new DateTime(source.Ticks - (source.Ticks % ticks), source.Kind);
    }
}
