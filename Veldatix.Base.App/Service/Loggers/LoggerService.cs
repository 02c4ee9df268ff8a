/*
 * Sends telemetry and error reports to App Center Analytics and Crashes, adding host, user and
 * version details from the app configuration to each payload. Public logging calls funnel into
 * delegateTrackEvent for events or delegateErrorEvent for exceptions. Each of these adds the
 * default information once per AdditionalInformation instance. Errors first pass through the
 * filter rules, which can suppress them or assign an error code. Reported errors always go to a
 * local event log, tracked events only when the preference is on, and both are raised through
 * Tracer when Trace is set. Host name, user id and filter rules are cached after their first
 * successful lookup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Prism;
using Prism.Ioc;
using Xamarin.Essentials.Interfaces;
using Device = Xamarin.Forms.Device;

namespace Veldatix.Base.App.Service.Loggers
{
	public class LoggerService : ILoggerService, ITracer<LogEventArgs>
	{
		private const string LevelWarn = "warn";
		private const string LevelFatal = "fatal";
		private const string LevelError = "error";
		private const string KeyLevel = "level";
		private const string UnidentifiedUserName = "unidentified";
		private static ILoggerService _loggerService;

		private IEnumerable<IExceptionFilterRule> _exceptionFilterRules;
		private readonly IAppConfigRepository _appConfigRepository;
		private readonly ILocalEventLogger _localEventLogger;
		private readonly IPreferences _preferences;
		private readonly IExceptionFilterRuleFactory _exceptionFilterRuleFactory;
		private string _cachedUserId;
		private string _cachedHostName;

		public bool Trace { get; set; }

		public event EventHandler<LogEventArgs> Tracer;

		public LoggerService(
			IAppConfigRepository appConfigRepository,
			ILocalEventLogger localEventLogger,
			IPreferences preferences,
			IExceptionFilterRuleFactory exceptionFilterRuleFactory)
		{
			_appConfigRepository = appConfigRepository;
			_localEventLogger = localEventLogger;
			_preferences = preferences;
			_exceptionFilterRuleFactory = exceptionFilterRuleFactory;
		}

		public static ILoggerService GetInstance()
		{
			// A null result, when the current application is not a PrismApplicationBase or has no
			// container, is not cached, so the next call tries again.
			return _loggerService
				   ?? (_loggerService = (Xamarin.Forms.Application.Current as PrismApplicationBase)?.Container?.Resolve<ILoggerService>());
		}

		public void Warn(Exception exception, AdditionalInformation additionalInformation = null, string message = "")
		{
			logError(LevelWarn, message, exception, additionalInformation);
		}

		public void Error(Exception exception, AdditionalInformation additionalInformation = null, string message = "")
		{
			logError(LevelError, message, exception, additionalInformation);
		}

		public void Fatal(Exception exception, AdditionalInformation additionalInformation = null, string message = "")
		{
			logError(LevelFatal, message, exception, additionalInformation);
		}

		public void Log(TelemetryEvent telemetryEvent)
		{
			var additionalInformation = telemetryEvent.AdditionalInformation ?? new AdditionalInformation();
			additionalInformation.SafeAdd("value", $"{telemetryEvent.Value}");
			additionalInformation.SafeAdd("unit", telemetryEvent.Unit ?? "");
			delegateTrackEvent(telemetryEvent.LogEventName.Name, additionalInformation);
		}

		public void Log(LogEvent logEvent)
		{
			if (logEvent.LogLevel == LogLevel.Verbose && !_preferences.GetIsVerboseLoggingEnabled())
			{
				return;
			}

			// Info events carry no level key; other levels add their lower-cased name, e.g.
			// LogLevel.Verbose becomes "verbose".
			if (logEvent.LogLevel != LogLevel.Info)
			{
				logEvent.AdditionalInformation.SafeAdd(KeyLevel, $"{logEvent.LogLevel}".ToLowerInvariant());
			}

			// delegateTrackEvent calls getDefaultInformationMap again, but the
			// IsUserInformationAdded flag set by this first call makes the second call a no-op.
			delegateTrackEvent(logEvent.LogEventName.Name, getDefaultInformationMap(logEvent.AdditionalInformation));
		}

		public void Log(LogEventName logEventName, string message)
		{
			Log(logEventName, LogLevel.Info, ("message", message));
		}

		public void Log(LogEventName logEventName, params (string Name, string Value)[] additionalInfo)
		{
			Log(logEventName, LogLevel.Info, additionalInfo);
		}

		public void Log(LogEventName logEventName, LogLevel logLevel, params (string Name, string Value)[] additionalInfo)
		{
			var info = new AdditionalInformation();

			// Each tuple becomes an entry keyed by its Name, so Log(name, ("message", "x")) yields
			// a single entry message=x at Info level.
			foreach (var (key, value) in additionalInfo)
			{
				info[key] = value;
			}

			Log(new LogEvent(logEventName, info, logLevel));
		}

		private void logError(
			string level,
			string message,
			Exception exception,
			AdditionalInformation additionalInformation = null)
		{
			// Null info is replaced, so Warn, Error and Fatal work without extra details. The
			// level stamped here is read back later by delegateErrorEvent as the analytics event
			// name.
			additionalInformation = additionalInformation ?? new AdditionalInformation();
			additionalInformation.SafeAdd(KeyLevel, level);

			if (!message.IsNullOrEmpty())
			{
				additionalInformation.AddMessage(message);
			}

			delegateErrorEvent(exception, getDefaultInformationMap(additionalInformation));
		}

		public void LogInformation(string logType, AdditionalInformation additionalInformation)
		{
			delegateTrackEvent(logType, getDefaultInformationMap(additionalInformation));
		}

		public void LogError(Exception exception, AdditionalInformation additionalInformation)
		{
			delegateErrorEvent(exception, getDefaultInformationMap(additionalInformation));
		}

		private AdditionalInformation getDefaultInformationMap(AdditionalInformation additionalInformation)
		{
			additionalInformation = additionalInformation ?? new AdditionalInformation();
			// Skipping instances that already have their defaults lets one object pass through
			// several logging layers without those entries being recomputed.
			if (additionalInformation.IsUserInformationAdded) return additionalInformation;

			additionalInformation.SafeAdd("url", getHostName());
			additionalInformation.SafeAdd("userId", getUserId());
			// Version details, formatted as nav version / proxy version / implementation status,
			// are added only when the SlimTelemetry flag is set on the instance.
			if (additionalInformation.HasAnyFlag(AdditionalInformationFlags.SlimTelemetry))
			{
				additionalInformation.SafeAdd("versions", $"{getNavVersion()} / {getProxyVersion()} / {getImplementationStatus()}");
			}
			additionalInformation.IsUserInformationAdded = true;

			return additionalInformation;
		}

		private string getHostName()
		{
			if (!_cachedHostName.IsNullOrEmpty()) return _cachedHostName;

			// Without a ResourceNo the host is reported as empty and nothing is cached, so it is
			// looked up again on the next event.
			if (getAppConfig().ResourceNo.IsNullOrEmpty()) return string.Empty;

			if (tryGetHostNameFromUrl(getAppConfig().ProxyUrl, out var maskedHostName))
			{ //Set cache if no exception occured for consistency
				_cachedHostName = maskedHostName;
			}
			// On a parse failure the raw ProxyUrl is returned uncached, so a corrected
			// configuration is picked up later; an empty URL yields an empty string.
			return maskedHostName;
		}

		private static bool tryGetHostNameFromUrl(string url, out string hostname)
		{
			if (url.IsNullOrEmpty())
			{
				hostname = string.Empty;
				return false;
			}

			try
			{
				hostname = new Uri(url).Host;
				return true;
			}
			catch
			{
				hostname = url; //Fallback to unparsed url
				return false;
			}
		}

		private string getUserId()
		{
			if (!_cachedUserId.IsNullOrEmpty()) return _cachedUserId;

			var resourceNo = getAppConfig().ResourceNo;
			// The placeholder is not cached, so once a ResourceNo is configured, later events
			// report it.
			if (resourceNo.IsNullOrEmpty()) return UnidentifiedUserName;

			_cachedUserId = resourceNo;

			return _cachedUserId;
		}

		private string getNavVersion()
		{
			return getAppConfig().NavVersion ?? "unknown";
		}

		private string getProxyVersion()
		{
			return getAppConfig().ProxyVersion ?? "unknown";
		}

		private ImplementationStatus getImplementationStatus()
		{
			return getAppConfig().ImplementationStatus;
		}

		private AppConfig getAppConfig()
		{
			return _appConfigRepository.Get(true);
		}

		private void delegateTrackEvent(string name, AdditionalInformation properties, bool addDefaultInformation = true)
		{
			properties = addDefaultInformation ? getDefaultInformationMap(properties) : properties;
			Analytics.TrackEvent(name, properties);
			if (_preferences.GetIsLogToEventLogEnabled())
			{
				_localEventLogger.LogLocalEvent(name, properties, null);
			}

			tryTrace(new LogEventArgs(name, properties, null, true));
		}

		private void delegateErrorEvent(Exception exception, AdditionalInformation properties, bool addDefaultInformation = true)
		{
			properties = addDefaultInformation ? getDefaultInformationMap(properties) : properties;
			// Filter rules are checked in order and only the first matching rule applies. It
			// either suppresses the error entirely or supplies its code; with no match the code
			// stays "uncategorized".
			var errorCode = "uncategorized";

			foreach (var exceptionFilterRule in getFilters())
			{
				if (!exceptionFilterRule.IsMatch(exception)) continue;

				if (exceptionFilterRule.ShouldIgnore(exception))
				{
					// A suppressed error is still traced, with false in the last argument where
					// reported events pass true, but nothing is sent or logged locally.
					tryTrace(new LogEventArgs(LevelError, properties, exception, false));
					return; // Ignore
				}

				errorCode = exceptionFilterRule.CreateErrorCode(exception);
				break;
			}

			properties.AddAdditionalInfoFromException(exception);
			// The level stamped by Warn, Error or Fatal becomes the analytics event name;
			// exceptions logged through LogError without one default to "error".
			if (!properties.TryGetValue(KeyLevel, out var level))
			{
				level = LevelError;
			}
			// The same GUID goes into the Crashes report, the analytics event and the local log
			// entry, which ties the three together.
			properties.SafeAdd("errorguid", Guid.NewGuid().ToString());
			properties.SafeAdd("errormessage", exception.Message);
			properties.SafeAdd("errorcode", errorCode);

			Crashes.TrackError(exception, properties);
			Analytics.TrackEvent(level, properties);

			// The local write runs on a background task with its exceptions swallowed, so a
			// failing local log never breaks the caller. The properties are passed as a JSON
			// string rather than as the object.
			Task.Run(() =>
			{
				try
				{
					_localEventLogger.LogLocalEvent(level, trySerialize(properties), exception);
				}
				catch
				{
					// ignore
				}
			});
			tryTrace(new LogEventArgs(level, properties, exception, true));
		}

		private object trySerialize(AdditionalInformation properties)
		{
			try
			{
				return Newtonsoft.Json.JsonConvert.SerializeObject(properties);
			}
			catch
			{
				return "unable to serialize properties";
			}
		}

		/// <summary>
		/// The Conditional attribute removes calls to this method unless DEBUG is defined where the
		/// calls are made.
		/// </summary>
		[Conditional("DEBUG")]
		private static void debugWriteLine(string @event, AdditionalInformation info, Exception exception = null)
		{
			var properties = info.ToList();
			// make sure that message property is last, so it's easier to spot in the console
			properties.Sort((kv1, kv2) =>
			{
				if (kv1.Key == "message")
				{
					return 1; // message gets pushed to end
				}

				if (kv2.Key == "message")
				{
					return -1; // message gets pushed to end
				}

				return string.Compare(kv1.Key, kv2.Key, StringComparison.InvariantCulture);
			});

			var propertiesOutput = properties.Select(kv => $"{kv.Key}={kv.Value}").Join("; ");
		}

		[Conditional("DEBUG")]
		private static void verifyStringLengths(AdditionalInformation info)
		{
			if (info == null) return;
			// Picks out values longer than 125 characters; null values are skipped.
			var longStrings = info.Where(kvpair => kvpair.Value != null && kvpair.Value.Length > 125);

			foreach (var longString in longStrings)
			{
			}

			var count = info.Count;
		}

		private void tryTrace(LogEventArgs args)
		{
			if (Trace)
			{
				Tracer?.Invoke(this, args);
			}
		}

		private IEnumerable<IExceptionFilterRule> getFilters()
		{
			// Rules are requested from the factory once, on the first error, and reused for every
			// later one.
			return _exceptionFilterRules ?? (_exceptionFilterRules = _exceptionFilterRuleFactory.GetExceptionFilterRules());
		}
	}
}
