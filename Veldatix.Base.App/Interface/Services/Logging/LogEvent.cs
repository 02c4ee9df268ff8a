/*
 * Immutable log record that pairs a LogEventName with AdditionalInformation and a LogLevel, which
 * defaults to Info. All three constructors end in the middle one: the first passes empty
 * information, and the third adds the message through AddMessage before chaining.
 */
using Veldatix.Base.Shared.Model.Services;
using Microsoft.AppCenter;

namespace Veldatix.Base.App.Interface.Services.Logging
{
    public class LogEvent
    {
        public LogEvent(LogEventName logEventName, LogLevel logLevel = LogLevel.Info)
            : this(logEventName, new AdditionalInformation(), logLevel) {}

        public LogEvent(LogEventName logEventName, AdditionalInformation additionalInformation, LogLevel logLevel = LogLevel.Info)
        {
            LogEventName = logEventName;
            // Null is replaced with an empty instance, so readers of AdditionalInformation never
            // see null.
            AdditionalInformation = additionalInformation ?? new AdditionalInformation();
            LogLevel = logLevel;
        }

        public LogEvent(LogEventName logEventName, string message, AdditionalInformation additionalInformation = null, LogLevel logLevel = LogLevel.Info)
            : this(logEventName, (additionalInformation ?? new AdditionalInformation()).AddMessage(message), logLevel) {}

        public LogEventName LogEventName { get; }

        public AdditionalInformation AdditionalInformation { get; }

        public LogLevel LogLevel { get; }
    }
}
