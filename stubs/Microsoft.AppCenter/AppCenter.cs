// Stand-in for Microsoft.AppCenter, .Analytics and .Crashes (not the libraries): what the app reports
// is written to the console; nothing leaves the machine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public enum LogLevel
    {
        Verbose = 2,
        Debug = 3,
        Info = 4,
        Warn = 5,
        Error = 6,
        Assert = 7,
        None = 99
    }

    public class AppCenter
    {
        /// <summary>
        /// Only prints the service names; appSecret is ignored and nothing starts, unlike the SDK.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            Console.WriteLine($"[appcenter] start {string.Join(", ", services.Select(x => x.Name))}");
        }

        public static void SetUserId(string userId)
        {
            Console.WriteLine($"[appcenter] user {userId}");
        }

        internal static string Format(IDictionary<string, string> properties)
            => properties == null ? string.Empty : string.Join(", ", properties.Select(x => $"{x.Key}={x.Value}"));
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Console.WriteLine($"[appcenter] event {name} {AppCenter.Format(properties)}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        /// <summary>
        /// attachments are ignored; the SDK sends them with the error.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params object[] attachments)
        {
            Console.WriteLine($"[appcenter] error {exception.GetType().Name}: {exception.Message} {AppCenter.Format(properties)}");
        }
    }
}
