/*
 * Runs caller-supplied actions inside exception handlers that log the failure and show an alert
 * instead of letting it propagate. The user-action and navigation variants first log a named
 * event, then hand off to the same handlers. The synchronous handlers treat every exception alike.
 * The asynchronous one sorts exceptions by type and retries once after an authorization failure if
 * the session is still valid. When Trace is set, each caught exception is also raised through
 * Tracer before any other handling. The obsolete overloads marked as errors only forward to the
 * current methods.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Service.Exceptions;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.Shared.Model.Services;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;
using IAuthorizationService = Veldatix.Base.App.Interface.Services.IAuthorizationService;

namespace Veldatix.Base.App.Service.Loggers
{
	public class LoggedMethodRunner : ILoggedMethodRunner, ITracer<Exception>
	{
		private readonly EmbeddedResources _res = EmbeddedResources.Instance;

		private readonly ILoggerService _loggerService;
		private readonly IPageDialogService _pageDialogService;
		private readonly Lazy<IAuthorizationService> _lazyAuthorizationService;
		private readonly IDeviceService _deviceService;
		private readonly IPreferences _preferences;

		public LoggedMethodRunner(
			ILoggerService loggerService,
			IPageDialogService pageDialogService,
			Lazy<IAuthorizationService> lazyAuthorizationService,
			IDeviceService deviceService,
			IPreferences preferences)
		{
			_loggerService = loggerService;
			_pageDialogService = pageDialogService;
			_lazyAuthorizationService = lazyAuthorizationService;
			_deviceService = deviceService;
			_preferences = preferences;
		}

		/// <summary>
		/// While true, every caught exception is passed to Tracer subscribers as well as getting
		/// the usual logging and alert.
		/// </summary>
		public bool Trace { get; set; }

		public event EventHandler<Exception> Tracer;

		public void ExecuteUserAction(Action executeMethod, [CallerMemberName] string actionName = "")
		{
			runEvent(executeMethod, LogEventName.UserAction, actionName);
		}

		[Obsolete("If you need logging of Exceptions use TryCatchMethod. Logging of navigation is handled through VeldatixNavigationService")]
		public void RunNavigatedTo(Action executeMethod, [CallerFilePath] string sourceFilePath = "")
		{
			// The page name comes from the caller's source path: "...\HomePageViewModel.cs" gives
			// "HomePageViewModel" once the extension is stripped, then "HomePage" once "ViewModel"
			// is removed.
			var splittedFileName = sourceFilePath.Split('\\');
			var sourcePage =
				Path.GetFileNameWithoutExtension(splittedFileName[splittedFileName.Length - 1])
					.Replace("ViewModel", "");

			runEvent(executeMethod, LogEventName.Navigate, sourcePage);
		}

		public void TryCatchMethod(Action executeMethod)
		{
			tryCatchMethod(executeMethod);
		}

		public T TryCatchMethod<T>(Func<T> executeMethod)
		{
			return tryCatchMethod(executeMethod);
		}

		private void runEvent(Action executeMethod, LogEventName eventName, string message)
		{
			_loggerService.Log(eventName, ("message", message));
			tryCatchMethod(executeMethod);
		}

		private void tryCatchMethod(Action executeMethod)
		{
			try
			{
				executeMethod.Invoke();
			}
			catch (Exception ex)
			{
				if (Trace)
				{
					Tracer?.Invoke(this, ex);
				}

				// Failures here are logged at warn level with the failing delegate's method name;
				// the async handler logs unclassified exceptions at error level instead.
				_loggerService.Warn(ex, new AdditionalInformation().AddInformation("methodName", executeMethod.Method.Name));
				showDialog(_res.Error, _res.UnknownError, ex);
			}
		}

		private T tryCatchMethod<T>(Func<T> executeMethod)
		{
			try
			{
				return executeMethod.Invoke();
			}
			catch (Exception ex)
			{
				if (Trace)
				{
					Tracer?.Invoke(this, ex);
				}

				_loggerService.Warn(ex, new AdditionalInformation().AddInformation("methodName", executeMethod.Method.Name));
				showDialog(_res.Error, _res.UnknownError, ex);
				// A failed call yields default(T), e.g. null for reference types or 0 for int, so
				// callers cannot tell a failure from a genuine default result.
				return default;
			}
		}

		public async System.Threading.Tasks.Task ExecuteUserActionAsync(Func<System.Threading.Tasks.Task> executeMethod, [CallerMemberName] string commandName = "")
		{
			await runEventAsync(executeMethod, LogEventName.UserAction, commandName);
		}

		[Obsolete("If you need logging of Exceptions use TryCatchMethodAsync. Logging of navigation is handled through VeldatixNavigationService")]
		public async System.Threading.Tasks.Task RunNavigatedToAsync(Func<System.Threading.Tasks.Task> executeMethod, [CallerFilePath] string sourceFilePath = "")
		{
			var splittedFileName = sourceFilePath.Split('\\');
			var sourcePage =
				Path.GetFileNameWithoutExtension(splittedFileName[splittedFileName.Length - 1])
					.Replace("ViewModel", "");

			await runEventAsync(executeMethod, LogEventName.Navigate, sourcePage);
		}

		public async System.Threading.Tasks.Task TryCatchMethodAsync(Func<System.Threading.Tasks.Task> executeMethod)
		{
			await tryCatchMethodAsync(executeMethod);
		}

		[Obsolete("Use TryCatchMethodAsync if you need logging of Exceptions only, or ExecuteUserActionAsync if you need to logging of a user action", true)]
		public async System.Threading.Tasks.Task RunCommandAsync(Func<System.Threading.Tasks.Task> executeMethod, [CallerMemberName] string commandName = "",
			bool writeToLogOnSuccess = true)
		{
			await ExecuteUserActionAsync(executeMethod, commandName);
		}

		[Obsolete("Use TryCatchMethod if you need logging of Exceptions only, or ExecuteUserAction if you need to logging of a user action", true)]
		public void RunCommand(Action executeMethod, [CallerMemberName] string commandName = "",
			bool writeToLogOnSuccess = true)
		{
			ExecuteUserAction(executeMethod, commandName);
		}

		[Obsolete("If you need logging of Exceptions use TryCatchMethod. If you need logging of Navigation also, use RunNavigatedTo without the 'writeToLogOnSuccess parameter'", true)]
		public void RunNavigatedTo(Action excecuteMethod, string sourceFilePath, bool writeToLogOnSuccess)
		{
			// writeToLogOnSuccess is not used. A null path becomes empty so the split cannot
			// throw, which gives an empty page name.
			if (sourceFilePath == null) sourceFilePath = string.Empty;
			RunNavigatedTo(excecuteMethod, sourceFilePath);
		}

		[Obsolete("If you need logging of Exceptions use TryCatchMethodAsync. If you need logging of Navigation also, use RunNavigatedToAsync without the 'writeToLogOnSuccess parameter'", true)]
		public async System.Threading.Tasks.Task RunNavigatedToAsync(Func<System.Threading.Tasks.Task> executeMethod, string sourceFilePath, bool writeToLogOnSuccess)
		{
			if (sourceFilePath == null) sourceFilePath = string.Empty;
			await RunNavigatedToAsync(executeMethod, sourceFilePath);
		}

		private async System.Threading.Tasks.Task runEventAsync(Func<System.Threading.Tasks.Task> executeMethod, LogEventName eventName, string message)
		{
			_loggerService.Log(eventName, ("message", message));
			await tryCatchMethodAsync(executeMethod);
		}

		/// <summary>
		/// isRetry limits the authorization retry to one extra attempt: the nested call passes
		/// true, so a second UnauthorizedException is not retried.
		/// </summary>
		private async System.Threading.Tasks.Task tryCatchMethodAsync(Func<System.Threading.Tasks.Task> executeMethod, bool isRetry = false)
		{
			try
			{
				await executeMethod.Invoke();
			}
			catch (UnauthorizedException ex)
			{
				if (Trace)
				{
					Tracer?.Invoke(this, ex);
				}

				// Retries only if the session is still valid and this is the first attempt. An
				// invalid session prompts a login, and any other status ends with no alert and no
				// log entry.
				var authorizationStatus = await _lazyAuthorizationService.Value.IsAuthorizationStillValid();
				if (!isRetry && authorizationStatus == Model.Enums.LoginCheckStatus.Valid)
					await tryCatchMethodAsync(executeMethod, true);
				else if (authorizationStatus == Model.Enums.LoginCheckStatus.Invalid)
					showDialog(_res.Warning, _res.msgPleaseLogin, ex);
			}
			catch (NoNetworkException ex)
			{
				if (Trace)
				{
					Tracer?.Invoke(this, ex);
				}

				// Network failures produce only an alert; nothing is sent to the logger.
				showDialog(_res.NoNetworkTitle, _res.NoNetworkMessage, ex);
			}
			catch (InvalidOperationException e) when (e.Message.ToLower().Contains("access to the path") && e.Message.ToLower().Contains("denied"))
			{
				if (Trace)
				{
					Tracer?.Invoke(this, e);
				}

				// Only InvalidOperationExceptions whose message mentions both "access to the path"
				// and "denied" arrive here; any other InvalidOperationException falls through to
				// the general handler below.
				_loggerService.Error(e);
				showDialog(_res.Error, _res.AccessAtServerDenied, e);
			}
			catch (ErrorCodeException errorCodeException)
			{
				if (Trace)
				{
					Tracer?.Invoke(this, errorCodeException);
				}

				// The error code is used as a resource key, and when no localized text exists the
				// raw code is shown. This alert is awaited directly, so it skips showDialog's
				// developer details and main-thread dispatch.
				var message = _res.Get(errorCodeException.ErrorCode);
				await _pageDialogService.DisplayAlertAsync(_res.Message, message ?? errorCodeException.ErrorCode, _res.OK);
			}
			catch (Exception ex)
			{
				if (Trace)
				{
					Tracer?.Invoke(this, ex);
				}

				_loggerService.Error(ex);
				showDialog(_res.Error, _res.UnknownError, ex);
			}
		}

		private void showDialog(string title, string message, Exception ex)
		{
			var finalMessage = message;
			// Developer mode and the error-details preference must both be on before the exception
			// text is appended to the message.
			if (_preferences.GetIsDeveloperModeEnabled() && _preferences.GetShouldShowErrorDetails())
			{
				finalMessage = message + "\n\nDetails:\n" + (ex?.ToString() ?? "exception is null");
			}

			// The alert is dispatched to the main thread and not awaited, so showDialog returns
			// before the user dismisses it.
			_deviceService.BeginInvokeOnMainThread(() =>
			{
				_pageDialogService.DisplayAlertAsync(title, finalMessage, _res.OK);
			});
		}
	}
}
