/*
 * Drives the login page for several identity provider types. For Is3 it loads authorize and
 * end-session URLs into a web view. For Gap it loads login and logout URLs into a second web view
 * or lets the authorization service handle them. For IdentityServer4 it logs in with a username
 * and password. Web view callbacks turn redirect URLs into tokens, using the CSRF token saved when
 * the authorize URL was built. Logout URLs restart the login flow, and navigation failures show a
 * dialog and an HTML error page. Event subscriptions last from page appearing until navigating
 * away, and OnNavigatedTo runs init, which starts login when authorization is invalid.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Messages;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Exceptions;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using LoginCheckResult = Veldatix.Base.App.Model.Enums.LoginCheckStatus;

namespace Veldatix.Base.App.ViewModel.PageViewModels
{
    public class LoginPageViewModel : BindableBase, INavigatedAware, IPageAppearanceAware, IInitialize
    {
        private readonly IAppConfigRepository _appConfigRepository;
        private readonly ILoggerService _loggerService;
        private readonly IAuthorizationService _authorizationService;
        private readonly IStartupIssues _startupIssues;
        private readonly INetworkConnectivityChecker _networkConnectivityChecker;
        private readonly IPreferences _preferences;
        private readonly ICookieStoreService _cookieStoreService;
        private readonly INavigationService _navigationService;
        private readonly IDeviceIdProvider _deviceIdProvider;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        private SubscriptionToken _subscriptionTokenLoginStateUpdated;
        private SubscriptionToken _subscriptionTokenIdentityProviderTypeUpdated;
        /// <summary>
        /// Created for each delayed relogin and cancelled in OnNavigatedFrom when leaving the page.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private string _notification;
        private WebViewSource _webViewSource;
        private bool _isSubscribedToEvents;
        /// <summary>
        /// The CSRF token from the latest Is3 authorize request, handed to ProcessAuthTokens when
        /// the redirect arrives.
        /// </summary>
        private string _currentCsrfToken;
        private WebViewSource _gapWebViewSource;
        private bool _isGapWebViewVisible;
        /// <summary>
        /// Static, so the choice between embedded Gap web view URLs and the service-driven
        /// InitiateGapLogIn and LogoutOidc applies to every instance at once.
        /// </summary>
        public static bool _useGapEmbedded = true;

        public LoginPageViewModel(IViewModelEssentials essentials, IAppConfigRepository appConfigRepository,
            ILogin login, ILoggerService loggerService, IAuthorizationService authorizationService,
            IStartupIssues startupIssues, INetworkConnectivityChecker networkConnectivityChecker,
            IPreferences preferences, ICookieStoreService cookieStoreService, INavigationService navigationService,
            IDeviceIdProvider deviceIdProvider)
        {
            _appConfigRepository = appConfigRepository;
            _loggerService = loggerService;
            _authorizationService = authorizationService;
            _startupIssues = startupIssues;
            _networkConnectivityChecker = networkConnectivityChecker;
            _preferences = preferences;
            _cookieStoreService = cookieStoreService;
            _navigationService = navigationService;
            _deviceIdProvider = deviceIdProvider;
            Essentials = essentials;
            Login = login;
            LogOutCommand = essentials.CommandFactory.CreateCommand(startLogoutFlow);
            LogInCommandGap = essentials.CommandFactory.CreateCommand(startLoginFlow);
            LogInCommandIs4 = essentials.CommandFactory.CreateCommand(logInIdentityServer4);
            // These use Xamarin's generic Command because the web view events supply a string URL
            // or navigation args.
            WebViewNavigationCommand = new Command<string>(OnWebViewNavigating);
            WebViewNavigatedCommand = new Command<string>(OnWebViewNavigated);
            WebViewFailureCommand = new Command<WebNavigatedEventArgs>(OnWebViewFailure);
        }

        public ICommand WebViewFailureCommand { get; }
        public ICommand WebViewNavigationCommand { get; }
        public ICommand WebViewNavigatedCommand { get; }

        public WebViewSource WebViewSource
        {
            get => _webViewSource;
            set => SetProperty(ref _webViewSource, value);
        }

        internal void OnWebViewNavigating(string url)
        {
        }

        internal void OnWebViewNavigated(string url)
        {
            // Clears the please-wait notice that startLoginFlow showed.
            Notification = "";
            if (_authorizationService.IsRedirectLogInUri(url))
            {
                var loginRulesApply = false;

                try
                {
                    // Only a true result removes the MustLogin startup issue, saves the web view
                    // cookies and marks the logout as not manual.
                    loginRulesApply =
                        _authorizationService.ProcessAuthTokens(Guid.NewGuid(), url, _currentCsrfToken);
                    if (loginRulesApply)
                    {
                        _startupIssues.Remove(StartupIssue.MustLogin);
                        _authorizationService.SaveWebViewCookies();
                        _preferences.SetIsLogOutDoneManually(false);
                    }
                }
                catch (ResourceNoMismatchException e)
                {
                    Essentials.PageDialogService.DisplayAlertAsync(_res.Error, e.Message, _res.OK);
                }
                catch (Exception e)
                {
                }

                // A false result or any caught exception leads to a relogin: a logout first, then
                // a new login two seconds later.
                if (!loginRulesApply)
                {
                    startReloginFlowIs3();
                }
            }

            if (_authorizationService.IsLogoutFlowUri(url))
            {
                // Shows a static logged-out page, then starts a new login. For Is3 the authorize
                // URL replaces this page.
                WebViewSource = new HtmlWebViewSource
                    {Html = "<html><body><h1>" + _res.Logout + "</h1>" + _res.msgLoggedOutSuccessfully + "</body></html>"};
                startLoginFlow();
            }
        }

        internal void OnWebViewFailure(WebNavigatedEventArgs result)
        {
            Notification = "";
            // Drops the stored access token and refreshes Login before reporting the failure.
            _appConfigRepository.Get().AccessToken = null;
            Login.ReFresh();
            _loggerService.Error(new WebException(
                _res.Error + " '" + result.Result + "' " + _res.
                    msgWhenAccessingIdentityServer + " '" + result.Url + "'."));
            // Only Timeout, Cancel and Failure fill the message; any other result leaves it empty,
            // yet the dialog still appears.
            var message = string.Empty;
            switch (result.Result)
            {
                case WebNavigationResult.Timeout:
                    message = getErrorMessage(result, _res.msgLoginServerTimeOut);
                    break;
                case WebNavigationResult.Cancel:
                    message = getErrorMessage(result, _res.msgLoginServerCancelled);
                    break;
                case WebNavigationResult.Failure:
                    message = getErrorMessage(result, _res.msgLoginServerUnreachable);
                    break;
            }

            Essentials.PageDialogService.DisplayAlertAsync(_res.Error,
                message, _res.OK);
            // Newlines become <br /> so the blank line between the headline and the reason also
            // shows in the HTML page.
            var htmlFormat = message.Replace(Environment.NewLine, "<br />");
            WebViewSource =
                new HtmlWebViewSource {Html = "<html><body><h1>" + _res.Error + "</h1>" + htmlFormat + "</body></html>"};
        }

        private void startReloginFlowIs3()
        {
            startLogoutFlow();
            _cancellationTokenSource = new CancellationTokenSource();
            Task.Run(async () =>
            {
                // After 2000 ms the login flow is handed back to the main thread, because it sets
                // bound properties.
                await Task.Delay(2000);
                Essentials.DeviceService.BeginInvokeOnMainThread(startLoginFlow);
            }, _cancellationTokenSource.Token);
        }

        private void startLoginFlowIs3()
        {
            try
            {
                // Deconstructs the tuple and keeps the CSRF token for the redirect check in
                // OnWebViewNavigated.
                var(url, csrfToken) = _authorizationService.GetAuthorizeRequestUrl();
                _currentCsrfToken = csrfToken;
                WebViewSource = url + "&device=" + _deviceIdProvider.DeviceId;
            }
            catch (Exception e)
            {
                // Any exception while building the URL shows the invalid-proxy notice instead of
                // loading a page.
                Notification = _res.msgProxyUrlInvalidForLogin;
            }
        }

        private bool startLogoutFlowIs3()
        {
            try
            {
                // Without internet no end-session page is loaded and false is returned, so the
                // logout is not recorded as manual.
                if (_networkConnectivityChecker.InternetConnectionAvailable())
                {
                    WebViewSource = _authorizationService.GetEndSessionRequestUrl();
                    return true;
                }
            }
            catch (Exception e)
            {
                Notification = _res.msgProxyUrlInvalidForLogin;
            }

            return false;
        }

        /// <summary>
        /// Builds a headline, then a blank line, then the reason. The headline names a logout
        /// failure, a login failure or a general error. A logout failure also forces a client-side
        /// logout.
        /// </summary>
        private string getErrorMessage(WebNavigatedEventArgs result, string notification)
        {
            string login;
            if (_authorizationService.IsLogOutFailure(result))
            {
                _authorizationService.ForceClientLogout(Guid.NewGuid());
                login = _res.msgLogoutNotPossible;
            }
            else if (_authorizationService.IsLogInFailure(result))
            {
                login = _res.msgLoginNotPossible;
            }
            else
            {
                login = _res.Error;
            }

            var message = login + " " + Environment.NewLine + Environment.NewLine + _res.Reason + ": " +
                          notification;
            return message;
        }

        public DelegateCommand LogInCommandIs4 { get; }

        public string Username { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// A command handler, so async void. All exceptions are caught inside and turned into
        /// dialogs, and the credentials are read into locals before the first await.
        /// </summary>
        private async void logInIdentityServer4()
        {
            var username = Username;
            var password = Password;
            try
            {
                var successfulLogin = await _authorizationService.LoginIdentityServer4(username, password);
                if (!successfulLogin)
                {
                    await Essentials.PageDialogService.DisplayAlertAsync(_res.Error, _res.msgLoginNotPossible,
                        _res.OK);
                }
                else
                {
                    _startupIssues.Remove(StartupIssue.MustLogin);
                    _preferences.SetIsLogOutDoneManually(false);
                }
            }
            catch (ResourceNoMismatchException e)
            {
                await Essentials.PageDialogService.DisplayAlertAsync(_res.Error, e.Message, _res.OK);
            }
            catch (Exception e)
            {
                await Essentials.PageDialogService.DisplayAlertAsync(_res.Error, _res.msgLoginNotPossible, _res.OK);
            }

            // The password is cleared after every attempt, successful or not. The auto-property
            // does not notify, so the change is raised by hand.
            Password = null;
            RaisePropertyChanged(nameof(Password));
        }

        public DelegateCommand LogInCommandGap { get; }

        private async void startLoginGap()
        {
            try
            {
                if (_useGapEmbedded)
                {
                    var loginUrl = await _authorizationService.GetInitiateGapLogInUrl();
                    Notification = "";
                    // Unlike the Is3 path, the device id is URL-encoded here.
                    GapWebViewSource = loginUrl + "&device=" + HttpUtility.UrlEncode(_deviceIdProvider.DeviceId);
                }
                else
                {
                    await _authorizationService.InitiateGapLogIn();
                }
            }
            catch (Exception e)
            {
                _loggerService.Error(e);
                Notification = _res.NoNetworkMessage;
            }
        }

        private async Task<bool> startLogoutGap()
        {
            try
            {
                if (_useGapEmbedded)
                {
                    var logoutUrl = await _authorizationService.GetLogoutOidcUrl();
                    GapWebViewSource = logoutUrl;
                }
                else
                {
                    _authorizationService.LogoutOidc();
                }
                // Reports success once the logout URL is loaded or LogoutOidc has been called.
                return true;
            }
            catch (Exception e)
            {
                _loggerService.Error(e);
                Notification = _res.NoNetworkMessage;
            }

            return false;
        }

        public WebViewSource GapWebViewSource
        {
            get => _gapWebViewSource;

            set
            {
                SetProperty(ref _gapWebViewSource, value);
                // Any assignment makes the Gap web view visible, even when SetProperty sees the
                // same value and raises nothing.
                IsGapWebViewVisible = true;
            }
        }

        public bool IsGapWebViewVisible
        {
            get => _isGapWebViewVisible;
            set => SetProperty(ref _isGapWebViewVisible, value);
        }

        public IViewModelEssentials Essentials { get; }
        public ILogin Login { get; }
        public DelegateCommand LogOutCommand { get; }

        /// <summary>
        /// Read from the stored config on every access, so the binding updates when
        /// IdentityProviderTypeChanged raises it.
        /// </summary>
        public IdentityProviderType IdentityProvider => _appConfigRepository.Get().IdentityProviderType;
        /// <summary>
        /// True only for a well-formed absolute URI; a relative or malformed proxy URL gives false.
        /// </summary>
        public bool HasProxyUrl => Uri.IsWellFormedUriString(_appConfigRepository.Get().ProxyUrl, UriKind.Absolute);

        public string Notification
        {
            get => _notification;
            set => SetProperty(ref _notification, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Cancels a pending delayed relogin and removes both event handlers when leaving the
            // page.
            _cancellationTokenSource?.Cancel();
            unsubscribeToEvents();
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            Notification = "";
            // Without a proxy URL, init does not run and the user is asked to enter a server.
            if (string.IsNullOrEmpty(_appConfigRepository.Get().ProxyUrl))
            {
                Notification = _res.msgMustEnterServer;
                return;
            }

#pragma warning disable 4014
            Essentials.LoggedMethodRunner.TryCatchMethodAsync(init);
#pragma warning restore 4014
        }

        public void Initialize(INavigationParameters parameters)
        {
            if (IdentityProvider == IdentityProviderType.Gap)
            {
                // For Gap, all stored cookies are removed before the page is shown.
                _cookieStoreService.DeleteAllCookies();
            }
        }

        public void OnPageAppearing()
        {
            subscribeToEvents();
        }

        public void OnPageDisappearing()
        {
        }

        public virtual bool IsVersionOfPipelineMaster => true;

        private void subscribeToEvents()
        {
            // OnPageAppearing can fire more than once, so this flag prevents a second set of
            // handlers.
            if (_isSubscribedToEvents)
            {
                return;
            }

            _subscriptionTokenIdentityProviderTypeUpdated = Essentials.EventAggregator
                .GetEvent<IdentityProviderTypeChanged>().Subscribe(() =>
                {
                    RaisePropertyChanged(nameof(IdentityProvider));
                    RaisePropertyChanged(nameof(HasProxyUrl));
                });

            _subscriptionTokenLoginStateUpdated = Essentials.EventAggregator
                .GetEvent<LoginStateChanged>().Subscribe(async loginState =>
                {
                    RaisePropertyChanged(nameof(Login));
                    if (loginState == LoginState.NotLoggedIn)
                    {
                        // A change to NotLoggedIn restarts the login flow for the current
                        // provider.
                        startLoginFlow();
                    }
                });
            _isSubscribedToEvents = true;
        }

        private void unsubscribeToEvents()
        {
            Essentials.EventAggregator.GetEvent<IdentityProviderTypeChanged>()
                .Unsubscribe(_subscriptionTokenIdentityProviderTypeUpdated);
            Essentials.EventAggregator.GetEvent<LoginStateChanged>().Unsubscribe(_subscriptionTokenLoginStateUpdated);
            _isSubscribedToEvents = false;
        }

        private async Task init()
        {
            var appConfig = _appConfigRepository.Get();
            // Compares the enum values as numbers: only providers with a value below Gap refresh
            // their endpoints from the proxy URL.
            if ((int)appConfig.IdentityProviderType < (int) IdentityProviderType.Gap)
            {
                await _authorizationService.UpdateEndpoints(appConfig.ProxyUrl);
            }

            if (_appConfigRepository.Get().IdentityProviderType == IdentityProviderType.None ||
                _networkConnectivityChecker.InternetConnectionAvailable() == false)
            {
                // With provider None or no internet connection, init stops before the
                // authorization check.
                return;
            }

            var result = await _authorizationService.IsAuthorizationStillValid();
            // Only Invalid starts the login flow; any other status leaves the page as it is.
            if (result == LoginCheckResult.Invalid)
            {
                startLoginFlow();
            }
        }

        private void startLoginFlow()
        {
            Notification = _res.msgPleaseWait + Environment.NewLine + _res.msgContactingLoginServer;
            // Only Is3 and Gap start a flow here. IdentityServer4 logs in through LogInCommandIs4,
            // and other types just keep the notice.
            switch (IdentityProvider)
            {
                case IdentityProviderType.Is3:
                    startLoginFlowIs3();
                    break;
                case IdentityProviderType.Gap:
                    startLoginGap();
                    break;
            }
        }

        private async void startLogoutFlow()
        {
            var success = await tryLogout();
            if (success)
            {
                // Only a successful logout is recorded as done manually.
                _preferences.SetIsLogOutDoneManually(true);
            }

            Notification = "";

            // On iOS with Is3, the handlers are removed before the forced logout, so a
            // LoginStateChanged event raised during it does not reach this instance.
            var isManageiOS = Essentials.DeviceService.DeviceRuntimePlatform == Device.iOS &&
                              IdentityProvider == IdentityProviderType.Is3;

            if (isManageiOS)
            {
                unsubscribeToEvents();
            }

            // The client-side logout runs for every provider, whether or not tryLogout succeeded.
            _authorizationService.ForceClientLogout(Guid.NewGuid(), "logoutClicked - logoutflow ended");

            if (isManageiOS)
            {
                // The "../" prefix makes Prism remove the current page before navigating to the
                // login page.
                await _navigationService.NavigateAsync($"../{UiExperienceBase.Login}");
            }
        }

        private async Task<bool> tryLogout()
        {
            switch (IdentityProvider)
            {
                case IdentityProviderType.Is3:
                    return startLogoutFlowIs3();
                case IdentityProviderType.Gap:
                    // For Gap, a successful logout also forces a client logout here, before
                    // startLogoutFlow forces its own.
                    if (await startLogoutGap())
                    {
                        _authorizationService.ForceClientLogout(Guid.NewGuid(),
                            "logoutClicked - startLogoutGap successful");
                        return true;
                    }

                    return false;
                case IdentityProviderType.IdentityServer4:
                    // IdentityServer4 needs no server call, so logout always counts as successful.
                    return true;
                default:
                    return false;
            }
        }
    }
}
