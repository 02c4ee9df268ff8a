/*
 * Records exceptions at warning, error and fatal level, with optional additional information and
 * message. It logs telemetry and log events, and named events with a message or name-value pairs,
 * optionally at a chosen level. It also traces LogEventArgs through ITracer.
 */
using Microsoft.AppCenter;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Services.Logging;
using System;
using Veldatix.Base.Shared.Model.Services;

namespace Veldatix.Base.App.Interface.Services
{
    public interface ILoggerService : ITracer<LogEventArgs>
    {
        void Warn(Exception exception, AdditionalInformation additionalInformation = null, string message = "");
        void Error(Exception exception, AdditionalInformation additionalInformation = null, string message = "");
        void Fatal(Exception exception, AdditionalInformation additionalInformation = null, string message = "");

        void Log(TelemetryEvent telemetryEvent);
        void Log(LogEvent logEvent);

        void Log(LogEventName logEventName, string message);

        /// <summary>
        /// params lets callers pass any number of name-value tuples, including none.
        /// </summary>
        void Log(LogEventName logEventName, params (string Name, string Value)[] additionalInfo);

        void Log(LogEventName logEventName, LogLevel logLevel, params (string Name, string Value)[] additionalInfo);
    }
}
