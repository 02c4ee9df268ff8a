/*
 * Runs a background loop that wakes every ten minutes and re-reads the app config. When the device
 * is online, an access token and resource number exist, and the token expires within fifteen
 * minutes, the loop logs and asks the authorization service to refresh. It then shows or removes a
 * "please login" notification on the main thread. Start creates fresh cancellation sources and
 * starts the loop task unless it is already running. Stop cancels both sources and spins until the
 * task completes, under the same lock as Start. Once Stop has been called, a Start with
 * initialStart true returns without starting, but a plain Start still restarts the loop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Service.Localization;
using Prism.Services;

namespace Veldatix.Base.App.Service.Other
{
    public class AutoRefreshTokenService : IAutoRefreshTokenService
    {
        // whenever this time is reached, the application will check if refresh is necessary
        private const int _defaultRequestCheckIntervalInMinutes = 10;
        // if a token expires within this time - refresh is done.
        private const int _defaultRefreshBeforeExpiryInMinutes = 15;

        /// <summary>
        /// 10 minutes × 60 × 1000 = 600000 ms between checks.
        /// </summary>
        private const int defaultRequestCheckIntervalInMs = _defaultRequestCheckIntervalInMinutes * 60 * 1000;

        private Task _autoRefreshTokenTask;
        private CancellationTokenSource _cancellationTokenSource;
        private CancellationTokenSource _cancellationTokenSourceDelay;
        private readonly INetworkConnectivityChecker _networkConnectivityChecker;
        private readonly INotificationService _notificationService;
        private readonly IAuthorizationService _authorizationService;
        private readonly IAppConfigRepository _appConfigRepository;
        private readonly ILoggerService _loggerService;
        private readonly IDeviceService _deviceService;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        private readonly object _startStopLock = new object();
        /// <summary>
        /// Set by Stop and never cleared here, and only read for initialStart calls, so the first
        /// Start cannot revive a loop that was already stopped.
        /// </summary>
        private bool _stopCalled;

        public AutoRefreshTokenService(IAppConfigRepository appConfigCachedRepository,
                                       INetworkConnectivityChecker networkConnectivityChecker,
                                       IAuthorizationService lazyAuthorizationService,
                                       INotificationService notificationService,
                                       IDeviceService deviceService,
                                       ILoggerService loggerService)
        {
            _appConfigRepository = appConfigCachedRepository;
            _networkConnectivityChecker = networkConnectivityChecker;
            _authorizationService = lazyAuthorizationService;
            _notificationService = notificationService;
            _deviceService = deviceService;
            _loggerService = loggerService;
        }

        public void Start(bool initialStart = false)
        {
            lock (_startStopLock)
            {
                if (initialStart && _stopCalled)
                {
                    return;
                }
                // New sources are needed on each Start because a previous Stop left the old ones
                // cancelled and the loop would exit at once. The loop reads these fields on every
                // pass, so replacing them while a task runs changes which sources it watches.
                _cancellationTokenSource = new CancellationTokenSource();
                _cancellationTokenSourceDelay = new CancellationTokenSource();

                // A completed Task cannot be started again, so a new one is made; a task still in
                // the Created state is reused.
                if (_autoRefreshTokenTask == null || _autoRefreshTokenTask.IsCompleted)
                {
                    _autoRefreshTokenTask = new Task(autoRefreshTokenLoop);
                }
                // guards against: Task_Start.. Cannot start a task that has already been started.
                if (_autoRefreshTokenTask.Status == TaskStatus.Running)
                {
                    return;
                }

                _autoRefreshTokenTask.Start();
            }
        }

        /// <summary>
        /// Main purpose: enable waiting for Tasks autoRefreshTokenLoop to finish.
        /// This guarantees that no calls on AuthorizationService are called after logout.
        /// </summary>
        public void Stop()
        {
            lock (_startStopLock)
            {
                _stopCalled = true;

                _cancellationTokenSource?.Cancel();
                _cancellationTokenSourceDelay?.Cancel();
                while ((_autoRefreshTokenTask != null) && (!_autoRefreshTokenTask.IsCompleted))
                {
                }
            }
        }

        /// <summary>
        /// Async void, so the loop does not wait for it. Only a Valid status removes the
        /// please-login notification; any other status shows it as a warning. Both notification
        /// calls are queued to the main thread.
        /// </summary>
        private async void autoRefreshToken()
        {
            var tryRefreshSuccess = await _authorizationService.TryRefreshBecauseExpiryIsNear() == LoginCheckStatus.Valid;
            if (tryRefreshSuccess)
            {
                _deviceService.BeginInvokeOnMainThread(() => _notificationService.RemoveNotification(_res.msgPleaseLogin));
            }
            else
            {
                _deviceService.BeginInvokeOnMainThread(() =>
                    _notificationService.ShowNotification(_res.Warning, _res.msgPleaseLogin));
            }
        }

        private void autoRefreshTokenLoop()
        {
            while (!_cancellationTokenSource.IsCancellationRequested)
            {

                // Read again on each pass, so a newly stored token or expiry is picked up without
                // restarting the loop.
                var appConfig = _appConfigRepository.Get(true);
                // Example: now 12:00 and TokenExp 12:10 gives 12:15 > 12:10, so a refresh runs;
                // with TokenExp 12:20 it waits. Because the check interval of 10 minutes is
                // shorter than the 15-minute window, a token gets at least one check inside its
                // window while the loop runs.
                if (_networkConnectivityChecker.InternetConnectionAvailable() &&
                    appConfig.AccessToken != null && !String.IsNullOrEmpty(appConfig.ResourceNo) &&
                    DateTime.Now.AddMinutes(_defaultRefreshBeforeExpiryInMinutes) > appConfig.TokenExp)
                {
                    logTokenRefreshing(appConfig);
                    autoRefreshToken();
                }
                try
                {
                    // Cancelling the delay source makes Wait throw right away, so Stop does not
                    // wait up to ten minutes. The exception is swallowed, and the while condition
                    // then ends the loop.
                    Task.Delay(defaultRequestCheckIntervalInMs, _cancellationTokenSourceDelay.Token).Wait(_cancellationTokenSourceDelay.Token);
                }
                catch (Exception) { /* just eat the exception. It is due to Task.Delay being cancelled. */ }
            }
        }

        /// <summary>
        /// Logs at verbose level the resource number and the current expiry in the sortable "s"
        /// format (yyyy-MM-ddTHH:mm:ss).
        /// </summary>
        private void logTokenRefreshing(Model.Models.AppConfig appConfig)
        {
            _loggerService.Log(new Interface.Services.Logging.LogEvent(Interface.Services.Logging.LogEventName.Authorization,
                new Shared.Model.Services.AdditionalInformation()
                    .AddMessage("AutoRefreshTokenService: checking refresh needed")
                    .AddInformation("resourceNo", appConfig.ResourceNo)
                    .AddInformation("current tokenExp", String.Format("{0:s}", appConfig.TokenExp)),
                Microsoft.AppCenter.LogLevel.Verbose));
        }
    }
}
