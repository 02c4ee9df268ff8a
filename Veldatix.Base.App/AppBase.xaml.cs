/*
 * Abstract Xamarin.Forms Prism application that picks its first page from launch intent data and
 * pending startup issues, and ties the app lifecycle to a token auto-refresh service and two
 * message queues. The constructor handles an optional "intentData" parameter, navigates to the
 * computed deeplink, then starts a background check that adds or removes the MustLogin issue on
 * the main thread. OnInitialized prepares storage and data upgrades. OnStart starts the refresh
 * service and, after a 15-second delay, the queue flush loops and the app-version push; OnSleep
 * stops both and OnResume restarts them. Services are resolved from the container on first use and
 * cached in fields.
 */
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.Themes;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Prism;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Veldatix.Base.App.Service.Loggers;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application;
using Veldatix.Base.App.Service.FeatureToggles;
using Microsoft.AppCenter;

namespace Veldatix.Base.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public abstract partial class AppBase : PrismApplication
    {
        /// <summary>
        /// Cache behind messageQueues, so both queues are resolved once and reused across lifecycle
        /// calls.
        /// </summary>
        private IEnumerable<IMessageQueue> _msgQs;
        /// <summary>
        /// Delay before the first queue flush loops start, so queue work does not compete with
        /// startup.
        /// </summary>
        private const Int32 _messageQueueStartDelayInMilliSeconds = 15000;
        private IAutoRefreshTokenService _autoRefreshTokenService;
        private ILoggerService _loggerService;
        /// <summary>
        /// Null or empty means the getter will compute the deeplink again on its next read.
        /// </summary>
        private string _navigationDeeplink;
        /// <summary>
        /// Substrings looked for anywhere in an intent URL; the two callback ones are compared
        /// lower-cased on both sides, the applink one case-sensitively.
        /// </summary>
        private const string _callbackLogoutIntent = "/callbackLogout";
        private const string _callbackLoginIntent = "/callbackLogin";
        private const string _initApplinkIntent = "/login";

        public static AppBase Instance { get; set; }

        [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "Access to event")]
        private ILoggerService loggerService => _loggerService ??= Container.Resolve<ILoggerService>();

        [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "Access to event")]
        private string navigationDeeplink
        {
            get
            {
                // Computing the deeplink removes the startup issues it acts on, so the first read
                // consumes them and later reads return the stored value.
                if (string.IsNullOrEmpty(_navigationDeeplink))
                    setNavigationDeeplink();

                return _navigationDeeplink;
            }

            set => _navigationDeeplink = value;
        }

        public abstract string DefaultDeeplink { get; }

        protected AppBase(IPlatformInitializer platformInitializer, NavigationParameters parameters = null) : base(platformInitializer)
        {
            // Stored in application resources so XAML can find the validator by this key.
            Current.Resources["LocalizedDecimalValidator"] = Container.Resolve<ILocalizedDecimalValidator>();

            // startup parameter
            if (parameters != null &&
                parameters.TryGetValue("intentData", out string intentData))
            {
                // Runs before the first navigation, so the start-up URI is already set when the
                // first page is built.
                tryProcessInitApplinkIntent(intentData);
            }

            Instance = this;
            // Not awaited. The MustLogin result of checkLoggedIn, which starts after this call,
            // only affects deeplinks computed later, such as in ProcessIntent.
            NavigationService.NavigateAsync(navigationDeeplink);

            Application.SetWindowSoftInputModeAdjust(this, WindowSoftInputModeAdjust.Resize);
            checkLoggedIn();
        }

        protected abstract AppCenterSetupBase GetAppCenterSetup();

        /// <summary>
        /// Default reports no user id to the App Center setup; derived apps may override it.
        /// </summary>
        protected virtual (bool HasUserId, string UserId) TryGetAppCenterUserId => (false, null);

        private void startAppCenter()
        {
            GetAppCenterSetup().Start(TryGetAppCenterUserId);
        }

        protected override void OnInitialized()
        {
            InitializeComponent();
            startAppCenter();
            // Storage is bootstrapped before the data upgrade runs, which needs it in place.
            Container.Resolve<ISqliteStorage>().BootstrapStorage();
            Container.Resolve<IDataUpgrade>().Execute();
        }

        /// <summary>
        /// High-priority queue first, so start and stop loops handle it before the normal one.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "Access to event")]
        private IEnumerable<IMessageQueue> messageQueues => _msgQs ??= new List<IMessageQueue>
        {
            Container.Resolve<IHighPrioMessageQueue>(),
            Container.Resolve<INormalPrioMessageQueue>()
        };

        [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "Access to event")]
        private IAutoRefreshTokenService autoRefreshTokenService => _autoRefreshTokenService ??= Container.Resolve<IAutoRefreshTokenService>();

        protected override void OnResume()
        {
            loggerService.Log(new LogEvent(LogEventName.LifeCycle,
                new AdditionalInformation().AddMessage("App OnResume"), LogLevel.Verbose));
            // OnStart passes true here; a resume passes false.
            autoRefreshTokenService.Start(false);
            base.OnResume();

            // On resume the flush loops restart at once, without the startup delay.
            foreach (var mq in messageQueues)
                mq.StartFlushLoop(false);
        }

        protected override void OnSleep()
        {
            loggerService.Log(new LogEvent(LogEventName.LifeCycle,
                new AdditionalInformation().AddMessage("App OnSleep"), LogLevel.Verbose));
            autoRefreshTokenService.Stop();
            base.OnSleep();

            foreach (var mq in messageQueues)
                mq.StopFlushLoop();
        }

        protected override void OnStart()
        {
            loggerService.Log(new LogEvent(LogEventName.LifeCycle,
                new AdditionalInformation().AddMessage("App OnStart"), LogLevel.Verbose));
            autoRefreshTokenService.Start(true);
            base.OnStart();
            initializeAndStartMessageQueues();
        }

        private void updateAppVersion()
        {
            var baseFeatureController = Container.Resolve<IBaseFeatureController>();
            // The whole version check is skipped when this feature is unavailable.
            if (!baseFeatureController.IsUpdateUserDataAvailable())
                return;

            var appConfigRepository = Container.Resolve<IAppConfigRepository>();
            var appConfig = appConfigRepository.Get();

            var oldVersion = appConfig.AppVersion;
            var actualVersion = Container.Resolve<IVersionService>().Version;

            // A missing stored version counts as a change, e.g. "" versus "2.1" stores "2.1" and
            // pushes; "2.1" versus "2.1" does nothing.
            if (string.IsNullOrEmpty(oldVersion) || oldVersion != actualVersion)
            {
                appConfig.AppVersion = actualVersion;
                // The new version is saved before pushing, so the push is not repeated at the next
                // start even if it fails.
                appConfigRepository.Flush();

                // The full client information is pushed only with gap sending enabled and an
                // IdentityServer provider; in all other cases only the version is pushed.
                if (baseFeatureController.IsClientInformationGapSendingAvailable() &&
                    appConfig.IdentityProviderType == IdentityProviderType.IdentityServer)
                {
                    Container.Resolve<IUserDataReplicator>().PushClientInformation();
                }
                else
                {
                    Container.Resolve<IUserDataReplicator>().PushAppVersion();
                }
            }
        }

        public void ProcessIntent(string intentData)
        {
            // A login or logout callback is handed to the authorization service and ends
            // processing; navigation is not touched.
            if (tryProcessCallbackLoginIntent(intentData)) { return; }
            if (tryProcessCallbackLogoutIntent(intentData)) { return; }

            tryProcessInitApplinkIntent(intentData);

            // Called directly because the getter would return the stored deeplink and skip
            // recomputing it.
            setNavigationDeeplink();
            (MainPage?.BindingContext as IStartupProcessAware)?.PostProcessParams(navigationDeeplink);
        }

        private bool tryProcessCallbackLogoutIntent(string intentUrl)
        {
            // Lower-casing both sides makes "/CallbackLogout" match as well.
            if (!intentUrl.ToLower().Contains(_callbackLogoutIntent.ToLower())) { return false; }

            Container.Resolve<IAuthorizationService>().ProcessLogoutCallbackIntent(intentUrl);
            return true;
        }

        private bool tryProcessCallbackLoginIntent(string intentUrl)
        {
            if (!intentUrl.ToLower().Contains(_callbackLoginIntent.ToLower())) { return false; }

            Container.Resolve<IAuthorizationService>().ProcessLoginCallbackIntent(intentUrl);
            return true;
        }

        private void tryProcessInitApplinkIntent(string intentUrl)
        {
            if (!intentUrl.Contains(_initApplinkIntent)) { return; }
            // new Uri needs an absolute URI string and throws UriFormatException otherwise.
            Container.Resolve<IStartUpUri>().SetUri(new Uri(intentUrl));
            return;
        }

        private void setNavigationDeeplink()
        {
            var appConfig = Container.Resolve<IAppConfigRepository>().Get();
            // Login is offered only while no ResourceNo is stored.
            var isLoginAvailable = string.IsNullOrEmpty(appConfig.ResourceNo);
            var startupIssues = Container.Resolve<IStartupIssues>();

            // Link and proxy issues take precedence over MustLogin and lead to the settings page.
            if (startupIssues.HasIssue(StartupIssue.MustAskLink) ||
                startupIssues.HasIssue(StartupIssue.CannotChangeProxy))
            {
                // Both issues are removed whichever one was set, so the next computation moves on
                // to the next case.
                startupIssues.Remove(StartupIssue.MustAskLink);
                startupIssues.Remove(StartupIssue.CannotChangeProxy);
                navigationDeeplink =
                    $"{UiExperienceBase.MainPage}/{UiExperienceBase.DetailsNavigation}/{UiExperienceBase.AppSettings}"; ;
            }
            else if (startupIssues.HasIssue(StartupIssue.MustLogin) && isLoginAvailable)
            {
                startupIssues.Remove(StartupIssue.MustLogin);
                navigationDeeplink = $"{UiExperienceBase.MainPage}/{UiExperienceBase.DetailsNavigation}/{UiExperienceBase.Login}";
            }
            else
            {
                navigationDeeplink = DefaultDeeplink;
            }
        }

        private async void initializeAndStartMessageQueues()
        {
            // Waits the startup delay on the caller's context before starting the queues.
            await Task.Delay(_messageQueueStartDelayInMilliSeconds);

            // start MessageQueues
            foreach (var mq in messageQueues)
                mq.StartFlushLoop(true);

            // start all other queuing actions which neither should delay startup nor are performance relevant
            updateAppVersion();
        }

        // Check login
        private void checkLoggedIn()
        {
            // Runs on the thread pool so the authorization check does not block the constructor.
            _ = Task.Run(async () =>
            {
                var loginCheckState = await Current.Resolve<IAuthorizationService>().IsAuthorizationStillValid();
                var isLoginInvalid = loginCheckState == LoginCheckStatus.Invalid;

                // The startup issues are updated on the main thread, where navigation reads them.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (isLoginInvalid)
                    {
                        Current.Resolve<IStartupIssues>().Add(StartupIssue.MustLogin);
                    }
                    else
                    {
                        Current.Resolve<IStartupIssues>().Remove(StartupIssue.MustLogin);
                    }
                });
            });
        }
    }
}
