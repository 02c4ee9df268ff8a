/*
 * Runs sign-in, token refresh and sign-out for three identity provider kinds stored in the shared
 * AppConfig. GAP uses an OpenID Connect client and the system browser, IdentityServer3 uses a web
 * view or a replayed authorize request with stored cookies, and IdentityServer4 uses password and
 * refresh-token grants. Each login path checks that the resource number has not changed, copies
 * token claims into AppConfig, flushes it, marks the user Authenticated and refreshes ILogin. The
 * public refresh entry points take one static semaphore, and a refresh judged Invalid ends in
 * ForceClientLogout. UpdateEndpoints picks the provider kind by probing discovery endpoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Messages;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Exceptions;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.Shared.Model.Constants;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using IdentityModel;
using IdentityModel.Client;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Results;
using Microsoft.AppCenter;
using Newtonsoft.Json.Linq;
using Prism.Events;
using Prism.Services;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;
using IdentityConstants = IdentityModel.OidcConstants;

namespace Veldatix.Base.App.Service.Other;

public class AuthorizationService : IAuthorizationService
{
    /// <summary>
    /// Applied both to the OIDC client's discovery policy and to the direct discovery request in
    /// getProviderInformation, so both lookups run under the same HTTPS requirement.
    /// </summary>
    private const bool DiscoRequiresHttps = true;
    /// <summary>
    /// Static, so one refresh runs at a time across every instance. The public entry points take it
    /// and then call refreshToken with useLock false, because SemaphoreSlim is not reentrant: a
    /// nested wait would block for the full timeout and then report None.
    /// </summary>
    private static readonly SemaphoreSlim _semaphore = new(1, 1);
    private readonly IAppConfigRepository _appConfigRepository;
    private readonly ICookieStoreService _cookieStoreService;
    private readonly IAuthenticationParameters _authenticationParameters;
    private readonly IAuthorizeFactory _authorizeFactory;
    private readonly ICookieHttpClient _httpClient;
    private readonly IHttpClientHandlerFactory _httpClientHandlerFactory;
    private readonly ILogin _login;
    private readonly ILoggerService _loggerService;
    private readonly INetworkConnectivityChecker _networkConnectivityChecker;
    private readonly IEventAggregator _eventAggregator;
    private readonly IGapMgtCommunicator _gapMgtCommunicator;
    private readonly IPreferences _preferences;
    private readonly IPageDialogService _pageDialogService;
    /// <summary>
    /// How long a caller waits for the refresh lock before giving up. IsAuthorizationStillValid and
    /// RefreshToken then return None, while TryRefreshBecauseExpiryIsNear falls back to the current
    /// expiry state.
    /// </summary>
    private readonly TimeSpan _semaphoreTimeout = TimeSpan.FromSeconds(30);
    private readonly EmbeddedResources _res = EmbeddedResources.Instance;
    /// <summary>
    /// Decides whether a GAP refresh error ends the session (severe) or is treated as transient and
    /// retried later (not severe).
    /// </summary>
    private readonly ISeverityRuleHandler _severityRuleHandler = new SeverityRuleHandler();

    public AuthorizationService(
        IAppConfigRepository appConfigRepository,
        IHttpClientFactory httpClientFactory,
        IHttpClientHandlerFactory httpClientHandlerFactory,
        ICookieStoreService cookieStoreService,
        ILoggerService loggerService,
        IAuthorizeFactory authorizeFactory,
        ILogin login,
        INetworkConnectivityChecker networkConnectivityChecker,
        IAuthenticationParameters authenticationParameters,
        IGapMgtCommunicator gapMgtCommunicator,
        IEventAggregator eventAggregator,
        IPreferences preferences,
        IPageDialogService pageDialogService)
    {
        _appConfigRepository = appConfigRepository;
        _httpClientHandlerFactory = httpClientHandlerFactory;
        // A cookie-aware client kept for the whole lifetime of the service. The IdentityServer3
        // refresh replaces its cookies and its correlation header on each use.
        _httpClient = httpClientFactory.GetVeldatixCookiesHttpClient();
        _cookieStoreService = cookieStoreService;
        _login = login;
        _networkConnectivityChecker = networkConnectivityChecker;
        _authenticationParameters = authenticationParameters;
        _gapMgtCommunicator = gapMgtCommunicator;
        _eventAggregator = eventAggregator;
        _preferences = preferences;
        _pageDialogService = pageDialogService;
        _loggerService = loggerService;
        _authorizeFactory = authorizeFactory;
    }

    /// <summary>
    /// Holds the state, nonce and code verifier that PrepareLoginAsync produced for GAP.
    /// ProcessLoginCallbackIntent checks the browser callback against it, so the callback has to
    /// reach this same instance after the login URL was built. Any later call to
    /// GetInitiateGapLogInUrl, including the calls inside LogoutGAP, replaces it.
    /// </summary>
    protected AuthorizeState AuthorizeState;

    /// <summary>
    /// Builds a new OIDC client on every call, which includes a fresh discovery request, and then
    /// gives it a backchannel handler that carries this correlation id.
    /// </summary>
    protected async Task<OidcClient> GetOidcClient(Guid correlationId)
    {
        OidcClient oidcClient;

        oidcClient = await initOidcClient();

        // The using captures the handler the options held before the swap. The assignment inside
        // does not change which object is disposed, so only the default handler is released and
        // the new pipeline stays in use.
        using (oidcClient.Options.BackchannelHandler)
        {
            oidcClient.Options.BackchannelHandler =
                _httpClientHandlerFactory.GetCorrelatedHandlerPipeline(correlationId);
        }

        return oidcClient;
    }

    /// <summary>
    /// The callback data is not read. The only effect is to announce that logout has finished.
    /// </summary>
    public void ProcessLogoutCallbackIntent(string dataString)
    {
        _eventAggregator.GetEvent<LoginStateChanged>().Publish(LoginState.LoggedOutDone);
    }

    /// <summary>
    /// Declared async void, so callers cannot observe failures and every exception is handled here.
    /// A resource-number mismatch is shown to the user, and anything else is dropped silently.
    /// </summary>
    public async void ProcessLoginCallbackIntent(string dataString)
    {
        try
        {
            var correlationId = Guid.NewGuid();
            var oidcClient = await GetOidcClient(correlationId);
            // Task.Run moves response processing, which includes the token exchange and
            // validation, off the calling thread.
            var loginResult =
                await Task.Run(async () =>
                    await oidcClient.ProcessResponseAsync(dataString, AuthorizeState));

            // A protocol error is shown in a dialog with the library's error text placed in the
            // ErrorGettingProfileData format, and nothing is stored.
            if (loginResult.IsError)
            {
                await _pageDialogService.DisplayAlertAsync(_res.Error,
                    string.Format(_res.ErrorGettingProfileData, loginResult.Error), _res.OK);
                return;
            }

            // Can throw ResourceNoMismatchException, which the catch below turns into a dialog.
            processLoginResult(correlationId, loginResult);
        }
        catch (ResourceNoMismatchException ex)
        {
            await _pageDialogService.DisplayAlertAsync(_res.Error, ex.Message, _res.OK);
        }
        catch (Exception)
        {
            // never mind
        }
    }

    /// <summary>
    /// Copies a successful GAP login result into AppConfig, persists it and announces LoggedInDone.
    /// Every claim is read from the validated user principal rather than from the raw token.
    /// </summary>
    internal void processLoginResult(Guid correlationId, LoginResult loginResult)
    {
        var appConfig = _appConfigRepository.Get();
        var loginResultClaimList = loginResult.User.Claims.ToList();
        // A missing claim becomes an empty string here and in the assignments below, so AppConfig
        // never receives null from a claim lookup.
        var resourceNo = loginResultClaimList
            .FirstOrDefault(c => c.Type == CustomClaimTypesGap.ResourceNo)?.Value ?? "";

        // Runs before any field is written, so a mismatch throws and leaves the stored tokens
        // untouched. For example, stored "R1" with claim "R2" throws. A stored empty value accepts
        // any claim.
        validateResourceNo(correlationId, appConfig.ResourceNo, resourceNo, appConfig.UserName);

        appConfig.IdentityToken = loginResult.IdentityToken;
        appConfig.AccessToken = loginResult.AccessToken;
        appConfig.RefreshToken = loginResult.RefreshToken;
        appConfig.TokenExp = loginResult.AccessTokenExpiration;
        appConfig.FullName = loginResultClaimList
            .FirstOrDefault(c => c.Type == CustomClaimTypesGap.Name)?.Value ?? "";
        appConfig.UserName = loginResultClaimList
            .FirstOrDefault(c => c.Type == CustomClaimTypesGap.UserName)?.Value ?? "";
        appConfig.ResourceNo = resourceNo;
        appConfig.EmployeeNo = loginResultClaimList
            .FirstOrDefault(c => c.Type == CustomClaimTypesGap.EmployeeNo)?.Value ?? "";
        appConfig.ResourceCompany = loginResultClaimList
            .FirstOrDefault(c => c.Type == CustomClaimTypesGap.ResourceCompany)?.Value ?? "";
        appConfig.SetupCompany = loginResultClaimList
            .FirstOrDefault(c => c.Type == CustomClaimTypesGap.SetupCompany)?.Value ?? "";
        // A GAP login always leaves demo mode off, whatever a previous login had set.
        appConfig.DemoMode = false;
        _preferences.SetAuthenticationStatus(AuthenticationStatus.Authenticated);
        _preferences.SetIsLogOutDoneManually(false);
        // The configuration is persisted before ILogin is refreshed and before the LoggedInDone
        // event is published.
        _appConfigRepository.Flush();
        _loggerService.Log(new LogEvent(LogEventName.Authorization, "login succeeded", new AdditionalInformation
        {
            { "tokenExpiration", $"{appConfig.TokenExp:s}" },
            { "correlationId", correlationId.ToString() }
        }));
        _login.ReFresh();
        _eventAggregator.GetEvent<LoginStateChanged>().Publish(LoginState.LoggedInDone);
    }

    /// <summary>
    /// Virtual, so a subclass can replace the system-browser launch (for example with an in-app
    /// view) while GAP login and logout keep building their URLs the same way.
    /// </summary>
    protected virtual async Task<bool> InitiateOpenUrl(string url)
    {
        return await PlatformInitiateOpenUrl(url);
    }

    /// <summary>
    /// Always returns true once the launcher call completes. An invalid URL makes the Uri
    /// constructor throw, and that exception reaches the caller.
    /// </summary>
    protected async Task<bool> PlatformInitiateOpenUrl(string startUrl)
    {
        await Xamarin.Essentials.Launcher.OpenAsync(new Uri(startUrl));

        return true;
    }

    public async Task<string> GetInitiateGapLogInUrl()
    {
        // Requests the hybrid flow, so the callback carries both an authorization code and an
        // identity token.
        var parameters = new Dictionary<string, string>
        {
            { "response_type", "code id_token" }
        };

        // The login hint is added only when a user name is already known, which prefills the
        // identity provider's form.
        if (!_login.UserName.IsNullOrEmpty())
            parameters.Add("login_hint", _login.UserName);

        var oidcClient = await GetOidcClient(Guid.NewGuid());
        // Stored in the field so that the later callback can be validated against this exact
        // request.
        AuthorizeState = await oidcClient.PrepareLoginAsync(parameters);

        return AuthorizeState.StartUrl;
    }

    public async Task InitiateGapLogIn()
    {
        try
        {
            // Any failure while building the URL or opening the browser is logged and rethrown to
            // the caller.
            var loginUrl = await GetInitiateGapLogInUrl();

            await InitiateOpenUrl(loginUrl);
        }
        catch (Exception ex)
        {
            _loggerService.Error(ex);
            throw;
        }
    }

    public async Task<string> GetLogoutOidcUrl()
    {
        var oidcClient = await GetOidcClient(Guid.NewGuid());
        // The stored identity token is sent as the id_token_hint so the provider knows which
        // session to end.
        var logOutResult = await oidcClient.PrepareLogoutAsync(
            new LogoutRequest { IdTokenHint = _appConfigRepository.Get().IdentityToken });

        return logOutResult;
    }

    /// <summary>
    /// Async void, so nothing waits for it. Each cookie call computes a GAP login start URL, which
    /// runs discovery and replaces AuthorizeState. Failures at any step are ignored.
    /// </summary>
    public async void LogoutGAP()
    {
        try
        {
            _cookieStoreService.DeleteCookies(await GetInitiateGapLogInUrl());
            _cookieStoreService.DeleteClientCookies(await GetInitiateGapLogInUrl());
        }
        catch
        {
            //never mind
        }
    }

    /// <summary>
    /// Opens the provider's end-session page in the system browser. It is fire-and-forget, and
    /// errors are swallowed.
    /// </summary>
    public async void LogoutOidc()
    {
        try
        {
            var logOutUrl = await GetLogoutOidcUrl();
            await InitiateOpenUrl(logOutUrl);
        }
        catch
        {
            //never mind
        }
    }

    /// <summary>
    /// Authority is GapUrl without its query string. The provider information is fetched by hand so
    /// that each endpoint keeps the tenant query. It is null when discovery failed.
    /// </summary>
    private async Task<OidcClient> initOidcClient()
    {
        var options = new OidcClientOptions
        {
            Authority = getAuthorityUrl(),
            ClientId = _authenticationParameters.GetClientId(IdentityProviderType.GAP),
            RedirectUri = _authenticationParameters.RedirectCallbackLoginUrl,
            PostLogoutRedirectUri = _authenticationParameters.PostLogoutRedirectUri,
            ProviderInformation = await getProviderInformation(),
            Scope = _authenticationParameters.GetAppScope(IdentityProviderType.GAP),
            ResponseMode = OidcClientOptions.AuthorizeResponseMode.FormPost,
            Policy = new Policy { Discovery = new DiscoveryPolicy { RequireHttps = DiscoRequiresHttps } }
        };

        return new OidcClient(options);
    }

    /// <summary>
    /// Asks the management communicator for the GAP URL and accepts it only when it is an absolute
    /// http(s) URL whose discovery document loads. Any exception, including either 30-second
    /// timeout, yields false.
    /// </summary>
    private async Task<bool> isValidGap(AppConfig appConfig)
    {
        try
        {
            using var timeoutCts = createTimeoutCts();
            var gapUrl = await _gapMgtCommunicator.GetGapUrl(_authenticationParameters.ProductCode,
                timeoutCts.Token);
            var correlationId = Guid.NewGuid();

            if (isValidUrl(gapUrl))
            {
                // Assigned before the probe because getAuthorityUrl and createHttpClient read
                // GapUrl through the repository. The value stays on appConfig even when the probe
                // then fails.
                appConfig.GapUrl = gapUrl;
                using (var client = createHttpClient(correlationId))
                using (var timeoutCts2 = createTimeoutCts())
                {
                    var disco = await client.GetDiscoveryDocumentAsync(getAuthorityUrl(), timeoutCts2.Token);

                    if (!disco.IsError)
                        return true;

                    reportEvent(correlationId, $"GapUrl '{gapUrl}' is defined in NAV, " +
                        $"but disco isn't accessible (statusCode {disco.HttpStatusCode}).");

                    return false;
                }
            }

            reportEvent(correlationId,
                $"GapUrl '{gapUrl}' as defined in NAV is not a valid (absolute) url.");
        }
        catch
        {
            //never mind
        }

        return false;
    }

    /// <summary>
    /// Refreshes GAP tokens through the OIDC client. An empty refresh token or a severe error
    /// forces logout and returns Invalid. A non-severe error or an exception returns None, which
    /// leaves the current tokens in place for a later retry.
    /// </summary>
    private async Task<LoginCheckStatus> refreshTokenGap(Guid correlationId)
    {
        var appConfig = _appConfigRepository.Get();

        if (string.IsNullOrWhiteSpace(appConfig.RefreshToken))
        {
            ForceClientLogout(correlationId, "RefreshToken empty");
            return LoginCheckStatus.Invalid;
        }

        try
        {
            using var timeoutCts = createTimeoutCts();
            var oidcClient = await GetOidcClient(correlationId);
            var refreshTokenResult = await oidcClient.RefreshTokenAsync(appConfig.RefreshToken,
                cancellationToken: timeoutCts.Token);

            if (refreshTokenResult.IsError)
            {
                // For example, an empty error matches EmptyErrorSeverityRule and gives None. An
                // error like "invalid_grant" falls through to DefaultSeverityRule, counts as
                // severe and forces logout.
                var severe = _severityRuleHandler.IsSevere(refreshTokenResult.Error);

                if (severe)
                {
                    ForceClientLogout(correlationId, "Error refreshing token: " + refreshTokenResult.Error);
                    return LoginCheckStatus.Invalid;
                }

                return LoginCheckStatus.None;
            }

            // No resource-number check runs on refresh. The returned refresh token replaces the
            // stored one.
            appConfig.IdentityToken = refreshTokenResult.IdentityToken;
            appConfig.AccessToken = refreshTokenResult.AccessToken;
            appConfig.RefreshToken = refreshTokenResult.RefreshToken;
            appConfig.TokenExp = refreshTokenResult.AccessTokenExpiration;
            _appConfigRepository.Flush();
            // ILogin is refreshed only after the new tokens are flushed.
            _login.ReFresh();
            return LoginCheckStatus.Valid;
        }
        catch (Exception ex)
        {
            _loggerService.Error(ex, new AdditionalInformation
            {
                { "From", "refreshTokenGap()" },
                { "correlationId", correlationId.ToString() }
            });
            return LoginCheckStatus.None;
        }
    }

    /// <summary>
    /// The handler belongs to the client (disposeHandler true), so disposing the client releases
    /// the correlated pipeline. For example, a GapUrl whose query is fpstenant=t1 adds the header
    /// x-fpstenant: t1.
    /// </summary>
    private HttpClient createHttpClient(Guid correlationId)
    {
        var httpClient = new HttpClient(_httpClientHandlerFactory.GetCorrelatedHandlerPipeline(correlationId), true);
        var tenantQueryParameter = getTenantQueryParameter();

        if (tenantQueryParameter.ContainsKey("fpstenant"))
            httpClient.DefaultRequestHeaders.TryAddWithoutValidation("x-fpstenant", tenantQueryParameter["fpstenant"]);

        return httpClient;
    }

    private string getAuthorityUrl()
    {
        // Clearing Query keeps scheme, host and path. A query of fpstenant=t1 is dropped, so it
        // never appears in the authority.
        var uriBuilderGap = new UriBuilder(_appConfigRepository.Get().GapUrl)
        {
            Query = string.Empty
        };

        return uriBuilderGap.Uri.AbsoluteUri;
    }

    private Dictionary<string, string> getTenantQueryParameter()
    {
        // No GAP authority (identity server 3 or 4): no tenant.
        if (string.IsNullOrEmpty(_appConfigRepository.Get().GapUrl))
            return new Dictionary<string, string>();

        // GapUrl is read from the repository on every call, so a URL changed in the meantime is
        // picked up at once.
        var uriBuilderGap = new UriBuilder(_appConfigRepository.Get().GapUrl);
        // Removes every '?' and '/' before parsing. For example, the query "?fpstenant=t1/"
        // becomes "fpstenant=t1", which yields { fpstenant: t1 }.
        var query = HttpUtility.ParseQueryString(uriBuilderGap.Query
            .Replace("?", string.Empty)
            .Replace("/", string.Empty));

        return query
            .AllKeys
            .ToDictionary(x => x, y => query[y]);
    }

    /// <summary>
    /// Appends parameters as key=value pairs joined by '&amp;'. With { fpstenant: t1 } a base
    /// without a query gains "?fpstenant=t1", and one that already has a query gains
    /// "&amp;fpstenant=t1". An empty dictionary returns the base unchanged, without parsing it.
    /// </summary>
    private static string addParametersToUrl(string baseUrl, Dictionary<string, string> parameters)
    {
        var queryString =
            string.Join("&", parameters.Select(x => x.Key + "=" + x.Value));

        if (queryString.IsNullOrEmpty())
            return baseUrl;

        var uri = new Uri(baseUrl);

        if (!uri.Query.IsNullOrEmpty())
            return baseUrl + "&" + queryString;

        return baseUrl + "?" + queryString;
    }

    /// <summary>
    /// Loads the discovery document from the GAP authority and rebuilds the endpoints with the
    /// tenant query appended, because the discovery document itself lists them without it.
    /// </summary>
    private async Task<ProviderInformation> getProviderInformation()
    {
        using var client = createHttpClient(Guid.NewGuid());
        var tenantQueryParameter = getTenantQueryParameter();
        var request = new DiscoveryDocumentRequest
        {
            Address = getAuthorityUrl(),
            Policy = new DiscoveryPolicy { RequireHttps = DiscoRequiresHttps }
        };

        using var timeoutCts = createTimeoutCts();
        var disco = await client.GetDiscoveryDocumentAsync(request, timeoutCts.Token);

        // Returns null rather than throwing, so the OIDC client options end up with no provider
        // information.
        if (disco.IsError)
            return null;

        var providerInformation = new ProviderInformation
        {
            IssuerName = disco.Issuer,
            KeySet = disco.KeySet,
            AuthorizeEndpoint = addParametersToUrl(disco.AuthorizeEndpoint, tenantQueryParameter),
            TokenEndpoint = addParametersToUrl(disco.TokenEndpoint, tenantQueryParameter),
            EndSessionEndpoint = addParametersToUrl(disco.EndSessionEndpoint, tenantQueryParameter),
            UserInfoEndpoint = addParametersToUrl(disco.UserInfoEndpoint, tenantQueryParameter),
            TokenEndPointAuthenticationMethods = disco.TokenEndpointAuthenticationMethodsSupported
        };

        return providerInformation;
    }

    /// <summary>
    /// This and the properties below join ProxyUrl with a configured path on every access. Under
    /// Uri's rules, a relative path replaces the last segment of a ProxyUrl whose path does not end
    /// in '/'.
    /// </summary>
    private string authorizeUri => new Uri(new Uri(_appConfigRepository.Get().ProxyUrl),
        _authenticationParameters.AuthorizeUri).ToString();

    private string endSessionUri => new Uri(new Uri(_appConfigRepository.Get().ProxyUrl),
        _authenticationParameters.EndSessionUri).ToString();

    private string logoutFlowUri => new Uri(new Uri(_appConfigRepository.Get().ProxyUrl),
        _authenticationParameters.LogoutFlowUri).ToString();

    private string redirectLogInUri => new Uri(new Uri(_appConfigRepository.Get().ProxyUrl),
        _authenticationParameters.RedirectLogInUri).ToString();

    private string redirectLogOutUri => new Uri(new Uri(_appConfigRepository.Get().ProxyUrl),
        _authenticationParameters.RedirectLogOutUri).ToString();

    /// <summary>
    /// Builds the IdentityServer3 end-session URL, carrying the current identity token and the
    /// proxy-based post-logout redirect.
    /// </summary>
    public string GetEndSessionRequestUrl()
    {
        var requestUrl = _authorizeFactory.GetAuthorizeRequest(endSessionUri);

        var parameters = new Dictionary<string, string>
        {
            { IdentityConstants.EndSessionRequest.IdTokenHint, _login.IdentityToken },
            { IdentityConstants.EndSessionRequest.PostLogoutRedirectUri, redirectLogOutUri }
        };

        return requestUrl.Create(parameters);
    }

    /// <summary>
    /// Builds the IdentityServer3 authorize URL. The returned csrfToken is sent as the state
    /// parameter, and the caller must pass it back to ProcessAuthTokens, which rejects a redirect
    /// whose state differs. The nonce is not returned, so it is not checked later.
    /// </summary>
    public (string url, string csrfToken) GetAuthorizeRequestUrl()
    {
        var requestUrl = _authorizeFactory.GetAuthorizeRequest(authorizeUri);

        var csrfToken = Guid.NewGuid().ToString("N");
        var parameters = new Dictionary<string, string>
        {
            { IdentityConstants.AuthorizeRequest.ClientId, _authenticationParameters.GetClientId(IdentityProviderType.IdentityServer3) },
            {
                IdentityConstants.AuthorizeRequest.ResponseType,
                _authenticationParameters.LoginAuthResponseType
            },
            { IdentityConstants.AuthorizeRequest.Scope, _authenticationParameters.GetAppScope(IdentityProviderType.IdentityServer3) },
            { IdentityConstants.AuthorizeRequest.RedirectUri, redirectLogInUri },
            { IdentityConstants.AuthorizeRequest.Nonce, Guid.NewGuid().ToString("N") },
            { IdentityConstants.AuthorizeRequest.LoginHint, _login.UserName },
            { IdentityConstants.AuthorizeRequest.State, csrfToken }
        };

        return (requestUrl.Create(parameters), csrfToken);
    }

    public bool IsLogOutFailure(WebNavigatedEventArgs result)
    {
        // All comparisons here and below are case-insensitive prefix or substring matches on
        // lowercased text.
        string url = result.Url.ToLower();
        // A source that is not a UrlWebViewSource contributes an empty string, which makes the
        // second test true only when the end-session URI itself is empty.
        string requestUrl = (result.Source as UrlWebViewSource)?.Url.ToLower() ?? "";

        return url.StartsWith(endSessionUri.ToLower()) || requestUrl.StartsWith(endSessionUri.ToLower());
    }

    /// <summary>
    /// True once navigation has reached either the login redirect URI or any URL that contains the
    /// sign-in fragment.
    /// </summary>
    public bool IsLogInFailure(WebNavigatedEventArgs result)
    {
        var url = result.Url.ToLower();

        return url.StartsWith(redirectLogInUri.ToLower()) || url.Contains(_authenticationParameters.SigninUriPartial);
    }

    public bool IsRedirectLogInUri(string url)
    {
        return url.ToLower().StartsWith(redirectLogInUri.ToLower());
    }

    public bool IsSignInUri(string url)
    {
        var result = url.ToLower().Contains(_authenticationParameters.SigninUriPartial);

        return result;
    }

    public bool IsLogoutFlowUri(string url)
    {
        return url.ToLower().StartsWith(logoutFlowUri.ToLower());
    }

    public void SaveWebViewCookies()
    {
        // Saves the web view's cookies for the authorize URI, so a later IdentityServer3 refresh
        // can replay them.
        _cookieStoreService.SaveClientCookies(authorizeUri);
    }

    /// <summary>
    /// Completes an IdentityServer3 login from a redirect URL. It returns false without storing
    /// anything when the URL is not the login redirect, when the state does not match or when the
    /// token cannot be decoded. No refresh token is stored; later refreshes rely on saved cookies.
    /// </summary>
    public bool ProcessAuthTokens(Guid correlationId, string url, string csrfToken)
    {
        if (!tryValidateCsrfTokens(correlationId, url, csrfToken, out var authorizeResponse))
            return false;

        // The decode result is checked only after the resource-number validation on the next
        // lines.
        var decoded = tryDecodeToken(authorizeResponse.AccessToken, out var decodedToken);
        var resourceNo = getTokenPropertyValue(decodedToken, CustomClaimTypes.ResourceNo);
        var appConfig = _appConfigRepository.Get();
        var oldResourceNo = appConfig.ResourceNo;

        validateResourceNo(correlationId, oldResourceNo, resourceNo, appConfig.UserName);

        if (!decoded)
        {
            reportEvent(correlationId, $"ProcessAuthTokens, resourceNo {_login.ResourceNo}, Invalid token received");
            return false;
        }

        appConfig.AccessToken = authorizeResponse.AccessToken;
        var tokenExp = getTokenPropertyValue(decodedToken, CustomClaimTypes.ExpiryDateTime);
        // exp is read as seconds since the Unix epoch in UTC. For example, 86400 gives the epoch
        // plus one day. A missing claim, text that does not parse, or a value above int.MaxValue
        // such as 2147483648 gives DateTime.Now instead.
        appConfig.TokenExp = int.TryParse(tokenExp, out var exp)
            ? new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(exp)
            : DateTime.Now;
        appConfig.FullName = getTokenPropertyValue(decodedToken, CustomClaimTypes.Name);
        appConfig.UserName = getTokenPropertyValue(decodedToken, CustomClaimTypes.UserName);
        appConfig.ResourceNo = resourceNo;
        appConfig.EmployeeNo = getTokenPropertyValue(decodedToken, CustomClaimTypes.EmployeeNo);
        appConfig.ResourceCompany = getTokenPropertyValue(decodedToken, CustomClaimTypes.ResourceCompany);
        appConfig.SetupCompany = getTokenPropertyValue(decodedToken, CustomClaimTypes.SetupCompany);
        // true.ToString() is "True", so both sides are lowercased. Demo mode turns on only for the
        // claim text "true" in any letter case.
        appConfig.DemoMode = getTokenPropertyValue(decodedToken, CustomClaimTypes.DemoMode).ToLower() ==
            true.ToString().ToLower();
        appConfig.IdentityToken = authorizeResponse.IdentityToken;
        _appConfigRepository.Flush();
        _preferences.SetAuthenticationStatus(AuthenticationStatus.Authenticated);
        _preferences.SetIsLogOutDoneManually(false);
        _login.ReFresh();
        _eventAggregator.GetEvent<LoginStateChanged>().Publish(LoginState.LoggedInDone);
        reportEvent(correlationId, $"ProcessAuthTokens: LoggedIn, resourceNo {_login.ResourceNo}, token exp: {appConfig.TokenExp}");

        return true;
    }

    /// <summary>
    /// Renews an IdentityServer3 session by replaying stored cookies against the authorize
    /// endpoint. A redirect to the login redirect URI carries fresh tokens, and a landing on the
    /// sign-in page means the session is gone. Every outcome is logged once at the end with the
    /// collected details.
    /// </summary>
    private async Task<LoginCheckStatus> refreshTokenIdentityServer3()
    {
        // Returns early while the token is still valid, so no network call is made.
        if (!_login.IsAccessTokenExpired())
            return LoginCheckStatus.Valid;

        var logCustomDimensions = new AdditionalInformation();
        var status = LoginCheckStatus.None;

        if (!_networkConnectivityChecker.InternetConnectionAvailable())
            return LoginCheckStatus.NoInternetConnection;

        var correlationId = Guid.NewGuid();

        logCustomDimensions.AddInformation("correlationId", correlationId.ToString());

        try
        {
            (string url, string csrfToken) authoriseRequestUrl = GetAuthorizeRequestUrl();
            var cookies = _cookieStoreService.GetCookies().ToList();

            // Without cookies nothing can be replayed. An expired token then forces logout and
            // gives Invalid; otherwise the current token is kept as Valid.
            if (!cookies.Any())
            {
                logCustomDimensions.AddInformation("info1",
                    "cancelled, no cookies in cookiestore to refresh with...");

                if (_login.IsAccessTokenExpired())
                {
                    logCustomDimensions.AddInformation("info2",
                        "token expired (and no valid cookies for refresh): ForceClientLogout");
                    ForceClientLogout(correlationId);
                    status = LoginCheckStatus.Invalid;
                }
                else
                {
                    status = LoginCheckStatus.Valid;
                }

                return status;
            }

            // Replaces the shared client's cookies with the stored ones, scoped to the authorize
            // URL.
            _httpClient.SetNewCookies(cookies, authoriseRequestUrl.url);

            var response = await getResponse(correlationId, _httpClient, authoriseRequestUrl.url);

            logCustomDimensions.AddInformation("info3",
                $"authoriseRequestUrl response statusCode: {response.StatusCode}");

            var currentRequestUrl = response.RequestMessage.RequestUri.AbsoluteUri;
            var locationHeaderUrl = response.Headers.Location?.ToString();

            // A 302 pointing at the login redirect URI means the cookie session is still live. The
            // cookies the server updated are saved first, and then the tokens in the Location URL
            // are processed under the same state value.
            if (response.StatusCode == HttpStatusCode.Redirect && IsRedirectLogInUri(locationHeaderUrl))
            {
                var cookieList = _httpClient.GetCookies(authoriseRequestUrl.url).ToList();
                var insertedCookieCount = _cookieStoreService.SaveCookies(cookieList);
                var authenticated =
                    ProcessAuthTokens(correlationId, locationHeaderUrl, authoriseRequestUrl.csrfToken);

                if (authenticated)
                {
                    var currentTokenExp = _appConfigRepository.Get().TokenExp;
                    var expectedCookieExpiry = DateTime.Now
                        .AddMinutes((DateTime.Now - currentTokenExp).TotalMinutes)
                        .AddMinutes(17280);

                    logCustomDimensions.AddInformation("refreshToken", "succeeded");
                    logCustomDimensions.AddInformation("tokenExp", $"{currentTokenExp}");
                    logCustomDimensions.AddInformation("expectedCookieExpiry", $"{expectedCookieExpiry}");
                    logCustomDimensions.AddInformation("insertedCookieCount", $"{insertedCookieCount}");
                    status = LoginCheckStatus.Valid;
                }
                else
                {
                    logCustomDimensions.AddInformation("info4", "processing AuthTokens failed");
                    status = LoginCheckStatus.Invalid;
                }
            }
            else if (IsSignInUri(currentRequestUrl))
            {
                logCustomDimensions.AddInformation(
                    "info5", $"refreshToken failed, currentRequestUrl is {(IsSignInUri(currentRequestUrl) ? "" : "NOT ")}signInUrl");
                logCustomDimensions.AddInformation("expectedUri", locationHeaderUrl ?? "");
                logCustomDimensions.AddInformation("responseLocationHeader", redirectLogInUri ?? "");
                logCustomDimensions.AddInformation("currentRequestUrl", currentRequestUrl ?? "");
                logCustomDimensions.AddInformation("responseStatusCode", $"{response.StatusCode}");
                status = LoginCheckStatus.Invalid;
            }
            else
            {
                // Any non-success status throws and lands in the catch, which gives None. A
                // success that is neither case above also gives None.
                response.EnsureSuccessStatusCode();
                status = LoginCheckStatus.None;
            }
        }
        catch (Exception ex)
        {
            logCustomDimensions.AddAdditionalInfoFromException(ex);
            status = LoginCheckStatus.None;
        }

        reportEvent("RefreshToken " + (status == LoginCheckStatus.Valid ? "succesful" : "failed"),
            _login.ResourceNo, logCustomDimensions);

        return status;
    }

    /// <summary>
    /// DefaultRequestHeaders.Add appends a second value when the name already exists, and the
    /// shared client is reused across refreshes. Removing the header first leaves exactly one
    /// correlation id per request.
    /// </summary>
    private void safeAddCorrelationIdToHeader(Guid correlationId, ICookieHttpClient httpClient)
    {
        if (httpClient.DefaultRequestHeaders.Contains("x-veldatix-correlationId"))
        {
            httpClient.DefaultRequestHeaders.Remove("x-veldatix-correlationId");
        }

        httpClient.DefaultRequestHeaders.Add("x-veldatix-correlationId", correlationId.ToString());
    }

    /// <summary>
    /// Follows at most one extra hop: when the first reply is a 302 to the sign-in page, that
    /// Location is requested once and its reply is returned as it is.
    /// </summary>
    private async Task<HttpResponseMessage> getResponse(Guid correlationId, ICookieHttpClient httpClient, string authoriseRequestUrl)
    {
        safeAddCorrelationIdToHeader(correlationId, httpClient);

        var response = await httpClient.GetAsync(authoriseRequestUrl);

        if (response.StatusCode == HttpStatusCode.Redirect && IsSignInUri(response.Headers.Location.ToString()))
        {
            reportEvent("getResponse request got redirected (302); retry using that url", _login.ResourceNo, new AdditionalInformation
            {
                { "originalUrl", authoriseRequestUrl },
                { "redirectUrl", response.Headers.Location.ToString() },
                { "correlationId", correlationId.ToString() }
            });
            safeAddCorrelationIdToHeader(correlationId, httpClient);
            return await httpClient.GetAsync(response.Headers.Location.ToString());
        }

        return response;
    }

    /// <summary>
    /// Decodes the JWT payload, the second dot-separated part, from base64url. A token with fewer
    /// than two parts, bad base64 or invalid JSON is caught and gives false with a null token.
    /// </summary>
    private static bool tryDecodeToken(string accessToken, out JObject decodedToken)
    {
        decodedToken = null;

        if (string.IsNullOrEmpty(accessToken))
            return false;

        try
        {
            var body = accessToken.Split('.')[1];

            // These two replacements turn base64url characters back into standard base64.
            body = body.Replace('-', '+');
            body = body.Replace('_', '/');

            // base64 needs a length that is a multiple of 4. A 10-character body (10 % 4 = 2)
            // gains "==" and an 11-character one gains "=". A remainder of 1 is not valid base64,
            // so decoding throws and the catch returns false.
            switch (body.Length % 4)
            {
                case 2: body += "=="; break;
                case 3: body += "="; break;
            }

            var base64 = Convert.FromBase64String(body);
            var jsonString = System.Text.Encoding.UTF8.GetString(base64, 0, base64.Length);

            decodedToken = JObject.Parse(jsonString);

            return true;
        }
        catch
        {
            return false;
        }
    }

    private static string getTokenPropertyValue(JObject decodedToken, string property)
    {
        // A null token or a missing property gives an empty string, never null.
        return decodedToken?[property]?.ToString() ?? "";
    }

    /// <summary>
    /// Returns true only for a login redirect URL whose response has no error and whose state
    /// equals the expected token. A differing state is logged and the response nulled. On an error
    /// with a matching or absent state, false is returned but the parsed response is kept.
    /// </summary>
    private bool tryValidateCsrfTokens(Guid correlationId, string url, string csrfToken, out AuthorizeResponse authorizeResponse)
    {
        authorizeResponse = null;

        if (!IsRedirectLogInUri(url))
        {
            return false;
        }

        authorizeResponse = _authorizeFactory.GetAuthorizeResponse(url);

        var receivedCsrfToken = authorizeResponse.Values.TryGetValue("state", out var s) ? s : null;

        if (!authorizeResponse.IsError && receivedCsrfToken == csrfToken)
        {
            return true;
        }

        if (receivedCsrfToken != null && receivedCsrfToken != csrfToken)
        {
            reportEvent(correlationId, $"FailedLogin, resourceNo {_login.ResourceNo}, CsrfToken / state value mismatch");
            authorizeResponse = null;
        }
        return false;
    }

    #region IdentityServer4

    /// <summary>
    /// Password-grant login against IdentityServer4, discovered at ProxyUrl. Exceptions from
    /// processAuthTokens, such as a resource-number mismatch, reach the caller. A discovery failure
    /// returns false without logging.
    /// </summary>
    public async Task<bool> LoginIdentityServer4(string username, string password)
    {
        var appConfig = _appConfigRepository.Get();
        var correlationId = Guid.NewGuid();
        using var client = createHttpClient(correlationId);
        var disco =
            await client.GetDiscoveryDocumentAsync(appConfig.ProxyUrl);

        if (disco.IsError)
            return false;

        var response = await client.RequestPasswordTokenAsync(new PasswordTokenRequest
        {
            Address = disco.TokenEndpoint,
            ClientId = _authenticationParameters.GetClientId(IdentityProviderType.IdentityServer4),
            ClientSecret = _authenticationParameters.ClientSecret,
            Scope = _authenticationParameters.GetAppScope(IdentityProviderType.IdentityServer4),
            UserName = username,
            Password = password
        });

        if (!response.IsError && processAuthTokens(correlationId, response))
        {
            // These preferences are set only here, not in processAuthTokens, so a refresh does not
            // change the authentication status.
            _preferences.SetAuthenticationStatus(AuthenticationStatus.Authenticated);
            _preferences.SetIsLogOutDoneManually(false);
            return true;
        }

        reportEvent(correlationId, $"ProcessAuthTokens, resourceNo {_login.ResourceNo}, Invalid token received");
        
        return false;
    }

    /// <summary>
    /// Refreshes IdentityServer4 tokens with the stored refresh token. Transport failures return
    /// None so the current tokens are kept, while protocol errors or a rejected token return
    /// Invalid.
    /// </summary>
    private async Task<LoginCheckStatus> refreshTokenIdentityServer4()
    {
        var appConfig = _appConfigRepository.Get();
        var correlationId = Guid.NewGuid();

        // Only null counts as missing here. An empty string still goes on to the token request.
        if (appConfig.RefreshToken == null)
        {
            reportEvent(correlationId, $"RefreshToken cancelled, resourceNo {_login.ResourceNo}, no RefreshToken to refresh with...");

            if (_login.IsAccessTokenExpired())
            {
                reportEvent("Auth token has expired (and no valid RefreshToken for refresh): ForceClientLogout");
                ForceClientLogout(Guid.NewGuid());
                return LoginCheckStatus.Invalid;
            }

            return LoginCheckStatus.Valid;
        }

        using var client = createHttpClient(correlationId);
        var disco = await client.GetDiscoveryDocumentAsync(appConfig.ProxyUrl);

        if (disco.IsError)
            return LoginCheckStatus.None;

        var tokenResponse = await client.RequestRefreshTokenAsync(new RefreshTokenRequest
        {
            Address = disco.TokenEndpoint,
            ClientId = _authenticationParameters.GetClientId(IdentityProviderType.IdentityServer4),
            ClientSecret = _authenticationParameters.ClientSecret,
            RefreshToken = appConfig.RefreshToken
        });

        // ResponseErrorType.Exception marks a transport-level failure rather than a protocol
        // error, so it is treated as transient.
        if (tokenResponse.IsError && tokenResponse.ErrorType == ResponseErrorType.Exception)
            return LoginCheckStatus.None;

        return tokenResponse.IsError || !processAuthTokens(correlationId, tokenResponse)
            ? LoginCheckStatus.Invalid
            : LoginCheckStatus.Valid;
    }

    /// <summary>
    /// Reads the claims straight from the access token's payload and stores them together with the
    /// new tokens. Unlike the IdentityServer3 path it has no try/catch, so a malformed token throws
    /// to the caller.
    /// </summary>
    private bool processAuthTokens(Guid correlationId, TokenResponse tokenResponse)
    {
        var appConfig = _appConfigRepository.Get();

        var tokenData = tokenResponse.AccessToken.Split('.');
        // Base64Url.Decode handles the base64url alphabet and the missing padding that
        // tryDecodeToken deals with by hand.
        var tokenValue = JObject.Parse(System.Text.Encoding.UTF8.GetString(Base64Url.Decode(tokenData[1])));

        var resourceNo = tokenValue[CustomClaimTypes.ResourceNo].Value<string>();

        validateResourceNo(correlationId, appConfig.ResourceNo, resourceNo, appConfig.UserName);

        appConfig.AccessToken = tokenResponse.AccessToken;
        appConfig.IdentityToken = tokenResponse.IdentityToken;
        // Replaces the stored refresh token with the one in the response. If the response has
        // none, the stored value becomes null and the next refresh takes the no-refresh-token
        // branch.
        appConfig.RefreshToken = tokenResponse.RefreshToken;

        var tokenExp = tokenValue[CustomClaimTypes.ExpiryDateTime].Value<int>();
        appConfig.TokenExp = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(tokenExp);
        appConfig.FullName = tokenValue[CustomClaimTypes.Name].Value<string>();
        appConfig.UserName = tokenValue[CustomClaimTypes.UserName].Value<string>();
        appConfig.ResourceNo = resourceNo;
        appConfig.EmployeeNo = tokenValue[CustomClaimTypes.EmployeeNo].Value<string>();
        appConfig.ResourceCompany = tokenValue[CustomClaimTypes.ResourceCompany].Value<string>();
        appConfig.SetupCompany = tokenValue[CustomClaimTypes.SetupCompany].Value<string>();

        // When the claim is absent, the previous demo-mode value is kept.
        if (tokenValue.ContainsKey(CustomClaimTypes.DemoMode))
            appConfig.DemoMode = tokenValue[CustomClaimTypes.DemoMode].Value<bool>();

        _appConfigRepository.Flush();

        _login.ReFresh();

        reportEvent(correlationId, $"RefreshToken succeeded, resourceNo {_login.ResourceNo}, token exp: {_appConfigRepository.Get().TokenExp}");

        return true;
    }

    #endregion

    /// <summary>
    /// Checks under the lock, on a pool thread, in this order: lock acquired, token not yet
    /// expired, internet available, not logged out, and for GAP a refresh token present. Only then
    /// does it refresh, and an Invalid result forces logout.
    /// </summary>
    public Task<LoginCheckStatus> IsAuthorizationStillValid()
    {
        return Task.Run(async () =>
        {
            var enteredLock = false;

            try
            {
                // The wait gives false after the timeout. In that case the finally block must not
                // release a permit this call never took.
                enteredLock = await _semaphore.WaitAsync(_semaphoreTimeout);

                if (!enteredLock)
                    return LoginCheckStatus.None;

                if (!_login.IsAccessTokenExpired())
                    return LoginCheckStatus.Valid;

                if (!_networkConnectivityChecker.InternetConnectionAvailable())
                    return LoginCheckStatus.NoInternetConnection;

                if (_preferences.GetAuthenticationStatus() == AuthenticationStatus.LoggedOut)
                    return LoginCheckStatus.Invalid;

                var appConfig = _appConfigRepository.Get();

                // A GAP session without a refresh token cannot be renewed, so Invalid is returned
                // without trying and without forcing logout here.
                if (appConfig.IdentityProviderType == IdentityProviderType.GAP &&
                    string.IsNullOrEmpty(appConfig.RefreshToken))
                    return LoginCheckStatus.Invalid;

                var correlationId = Guid.NewGuid();
                // useLock is false because this call already holds the semaphore.
                var validAuthorization = await refreshToken(false, correlationId);

                if (validAuthorization == LoginCheckStatus.Invalid)
                    ForceClientLogout(correlationId, "refreshTokenStatus is Invalid");

                // Runs whatever the refresh result, so ILogin always reflects the stored state
                // afterwards.
                _login.ReFresh();

                return validAuthorization;
            }
            finally
            {
                if (enteredLock)
                    _semaphore.Release();
            }
        });
    }

    /// <summary>
    /// Refreshes ahead of expiry under the lock. If the lock cannot be taken in time, a token that
    /// is still valid is reported as Valid and an expired one as None.
    /// </summary>
    public Task<LoginCheckStatus> TryRefreshBecauseExpiryIsNear()
    {
        return Task.Run(async () =>
        {
            var enteredLock = false;

            try
            {
                enteredLock = await _semaphore.WaitAsync(_semaphoreTimeout);

                if (!enteredLock)
                    return _login.IsAccessTokenExpired()
                        ? LoginCheckStatus.None
                        : LoginCheckStatus.Valid;

                var status = await doTryRefreshBecauseExpiryIsNear();

                return status;
            }
            finally
            {
                if (enteredLock)
                    _semaphore.Release();
            }
        });
    }

    /// <summary>
    /// Unlike IsAuthorizationStillValid, this refreshes even while the token is still valid. When
    /// offline, an unexpired token counts as Valid and an expired one as NoInternetConnection.
    /// </summary>
    private async Task<LoginCheckStatus> doTryRefreshBecauseExpiryIsNear()
    {
        var isAccessTokenExpired = _login.IsAccessTokenExpired();

        if (!_networkConnectivityChecker.InternetConnectionAvailable())
            return isAccessTokenExpired ? LoginCheckStatus.NoInternetConnection : LoginCheckStatus.Valid;

        if (_preferences.GetAuthenticationStatus() == AuthenticationStatus.LoggedOut)
            return LoginCheckStatus.Invalid;

        var appConfig = _appConfigRepository.Get();

        if (appConfig.IdentityProviderType == IdentityProviderType.GAP &&
            string.IsNullOrEmpty(appConfig.RefreshToken))
            return LoginCheckStatus.Invalid;

        var correlationId = Guid.NewGuid();
        var refreshTokenStatus = await refreshToken(false, correlationId);

        if (refreshTokenStatus == LoginCheckStatus.Invalid)
            ForceClientLogout(correlationId, "refreshTokenStatus is Invalid");

        _login.ReFresh();

        return refreshTokenStatus;
    }

    public Task<LoginCheckStatus> RefreshToken()
    {
        // The only entry point that lets refreshToken take the lock itself.
        return refreshToken(true, Guid.NewGuid());
    }

    /// <summary>
    /// Dispatches to the refresh method for the stored provider type, each on a pool thread. Any
    /// other provider type, such as None while UpdateEndpoints is probing, gives Invalid. A
    /// logged-out user gives Invalid without calling a provider.
    /// </summary>
    private async Task<LoginCheckStatus> refreshToken(bool useLock, Guid correlationId)
    {
        var enteredLock = false;

        try
        {
            if (useLock)
                enteredLock = await _semaphore.WaitAsync(_semaphoreTimeout);

            if (useLock && !enteredLock)
                return LoginCheckStatus.None;

            if (_preferences.GetAuthenticationStatus() == AuthenticationStatus.LoggedOut)
                return LoginCheckStatus.Invalid;

            var appConfig = _appConfigRepository.Get();
            LoginCheckStatus result;
            var identityProviderType = appConfig.IdentityProviderType;

            switch (identityProviderType)
            {
                case IdentityProviderType.IdentityServer3:
                    result = await Task.Run(async () => await refreshTokenIdentityServer3());
                    break;
                case IdentityProviderType.IdentityServer4:
                    result = await Task.Run(async () => await refreshTokenIdentityServer4());
                    break;
                case IdentityProviderType.GAP:
                    result = await Task.Run(async () => await refreshTokenGap(correlationId));
                    break;
                default:
                    result = LoginCheckStatus.Invalid;
                    break;
            }

            // Logs the AppConfig instance read before the refresh, together with the result.
            logTokenRefreshed(appConfig, result, correlationId);

            return result;
        }
        finally
        {
            if (useLock & enteredLock)
                _semaphore.Release();
        }
    }

    /// <summary>
    /// Clears every token, sets the expiry to now, persists the change, marks the user LoggedOut
    /// and refreshes ILogin. Then it ends the session in a provider-specific way. The later checks
    /// on the LoggedOut status make every refresh return Invalid until the next successful login.
    /// </summary>
    public void ForceClientLogout(Guid correlationId, string reason = null)
    {
        var appConfig = _appConfigRepository.Get();

        _loggerService.Log(new LogEvent(LogEventName.Authorization,
            new AdditionalInformation()
                .AddMessage("ForceClientLogout")
                .AddInformation(!reason.IsNullOrEmpty(), "reason", reason)
                .AddInformation("correlationId", correlationId.ToString())));

        appConfig.AccessToken = null;
        appConfig.RefreshToken = null;
        appConfig.TokenExp = DateTime.Now;
        appConfig.IdentityToken = null;
        _appConfigRepository.Flush();
        _preferences.SetAuthenticationStatus(AuthenticationStatus.LoggedOut);
        _login.ReFresh();

        switch (appConfig.IdentityProviderType)
        {
            // IdentityServer3 logout is local only: the shared client's cookies are reset, the
            // stored cookies are deleted and LoggedOutDone is published at once.
            case IdentityProviderType.IdentityServer3:
                _httpClient.SetNewCookies(null, authorizeUri);
                _cookieStoreService.DeleteCookies(authorizeUri);
                _eventAggregator.GetEvent<LoginStateChanged>().Publish(LoginState.LoggedOutDone);
                return;
            case IdentityProviderType.IdentityServer4:
                // LogoutOidc and LogoutGAP are async void, so this returns before their browser or
                // cookie work finishes.
                LogoutOidc();
                return;
            case IdentityProviderType.GAP:
                LogoutGAP();
                return;
        }
    }

    /// <summary>
    /// Stores the new proxy URL and then works out the provider type: GAP if a valid GAP URL is
    /// reachable, otherwise IdentityServer4 if the proxy serves a discovery document, otherwise
    /// IdentityServer3. An invalid URL is saved but leaves the provider type unchanged.
    /// </summary>
    public async Task UpdateEndpoints(string newProxyUrl)
    {
        var appConfig = _appConfigRepository.Get();
        appConfig.ProxyUrl = newProxyUrl;
        _appConfigRepository.Flush();

        if (!isValidUrl(newProxyUrl))
            return;

        var orgIdentityProviderType = appConfig.IdentityProviderType;
        // Set to None and flushed while probing, so any refresh that runs in the meantime takes
        // the default branch and gets Invalid.
        appConfig.IdentityProviderType = IdentityProviderType.None;
        _appConfigRepository.Flush();
        var isValidGapNavSetting = await isValidGap(appConfig);

        if (isValidGapNavSetting)
        {
            appConfig.IdentityProviderType = IdentityProviderType.GAP;
        }
        else
        {
            // A plain client, so this probe sends neither a correlation header nor a tenant
            // header.
            using var client = new HttpClient();
            var disco = await client.GetDiscoveryDocumentAsync(newProxyUrl);

            appConfig.IdentityProviderType = disco.IsError ? IdentityProviderType.IdentityServer3 : IdentityProviderType.IdentityServer4;
        }

        // Listeners are notified only when the detected type differs from the type before the
        // update.
        if (orgIdentityProviderType != appConfig.IdentityProviderType)
            _eventAggregator.GetEvent<IdentityProviderTypeChanged>().Publish();

        _appConfigRepository.Flush();
    }

    /// <summary>
    /// Accepts only absolute http or https URLs. A relative path, null, or an absolute URL with
    /// another scheme such as ftp gives false.
    /// </summary>
    private static bool isValidUrl(string url)
    {
        var isAbsolute = Uri.TryCreate(url, UriKind.Absolute, out var uriResult);
        return isAbsolute && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
    }

    #region Logging

    /// <summary>
    /// The resourceNo entry is added through SafeAdd to whatever the caller collected. The message
    /// is added as well, and a null dictionary is replaced by a new one.
    /// </summary>
    private void reportEvent(string message, string resourceNo, AdditionalInformation additionalInfo = null)
    {
        additionalInfo = additionalInfo ?? new AdditionalInformation();
        additionalInfo.AddMessage(message);
        additionalInfo.SafeAdd("resourceNo", resourceNo);
        _loggerService.Log(new LogEvent(LogEventName.Authorization, additionalInfo));
    }

    private void reportEvent(string message)
    {
        _loggerService.Log(LogEventName.Authorization, message);
    }

    private void reportEvent(Guid correlationId, string message)
    {
        _loggerService.Log(LogEventName.Authorization,
            ("message", message),
            ("correlationId", correlationId.ToString())
            );
    }

    #endregion

    /// <summary>
    /// Each call returns a new source that cancels after 30 seconds, and the caller disposes it.
    /// </summary>
    private static CancellationTokenSource createTimeoutCts()
    {
        return new CancellationTokenSource(TimeSpan.FromSeconds(30));
    }

    /// <summary>
    /// Passes when nothing is stored yet or the numbers are equal, and otherwise logs and throws.
    /// For example, old "" with new "R7" passes, old "R7" with new "R7" passes, and old "R7" with
    /// new "R8" throws with the previous user name in the message.
    /// </summary>
    private void validateResourceNo(Guid correlationId, string oldResourceNo, string newResourceNo,
        string previousUserName)
    {
        if (string.IsNullOrEmpty(oldResourceNo) || oldResourceNo == newResourceNo)
            return;

        reportEvent(correlationId, $"AccessToken received: ResourceNo mismatch (value: {newResourceNo}, expected: {oldResourceNo})");
        throw new ResourceNoMismatchException(string.Format(_res.msgResourceNoIncorrect, previousUserName));
    }

    private void logTokenRefreshed(AppConfig appConfig, LoginCheckStatus newLoginCheckStatus, Guid correlationId)
    {
        _loggerService.Log(new LogEvent(LogEventName.Authorization,
            new AdditionalInformation()
                .AddMessage("AuthorizationService: refreshedToken")
                .AddInformation("resourceNo", appConfig.ResourceNo)
                .AddInformation("tokenExp", $"{appConfig.TokenExp:s}")
                .AddInformation("correlationId", correlationId.ToString())
                .AddInformation("newLoginCheckStatus", $"{newLoginCheckStatus}")));
    }

    /// <summary>
    /// One rule for judging an error text: IsMatch decides whether the rule applies, and IsSevere
    /// is its verdict.
    /// </summary>
    internal interface ISeverityRule
    {
        bool IsSevere { get; }

        bool IsMatch(string error);
    }

    internal interface ISeverityRuleHandler
    {
        bool IsSevere(string error);
    }

    /// <summary>
    /// Evaluates the rules in list order, and the first match decides. DefaultSeverityRule matches
    /// everything and sits last, so any text no earlier rule claims counts as severe.
    /// </summary>
    internal class SeverityRuleHandler : ISeverityRuleHandler
    {
        private readonly List<ISeverityRule> _severityRules;

        public SeverityRuleHandler()
        {
            // The empty-error rule must stay first. It catches null, and the later rules call
            // methods on the error text.
            _severityRules = new List<ISeverityRule>
            {
                new EmptyErrorSeverityRule(),
                new TaskCancelledSeverityRule(),
                new OperationCanceledExceptionSeverityRule(),
                new HttpRequestExceptionSeverityRule(),
                new NoNetworkSeverityRule(),
                new DefaultSeverityRule()
            };
        }

        public bool IsSevere(string error)
        {
            // For example, "The request timed out." passes the first three rules, matches
            // HttpRequestExceptionSeverityRule and so is not severe. The ?? true fallback would
            // apply only if no rule matched.
            return _severityRules.FirstOrDefault(rule => rule.IsMatch(error))?.IsSevere ?? true;
        }
    }

    internal class DefaultSeverityRule : ISeverityRule
    {
        public bool IsSevere => true;

        public bool IsMatch(string error)
        {
            return true;
        }
    }

    internal class NoNetworkSeverityRule : ISeverityRule
    {
        public bool IsSevere => false;

        public bool IsMatch(string error)
        {
            // A prefix match against the app's localized no-network title, so an error starting
            // with that title counts as not severe.
            return error.StartsWith(EmbeddedResources.Instance.NoNetworkTitle);
        }
    }

    internal class EmptyErrorSeverityRule : ISeverityRule
    {
        public bool IsSevere => false;

        public bool IsMatch(string error)
        {
            return string.IsNullOrEmpty(error);
        }
    }

    internal class TaskCancelledSeverityRule : ISeverityRule
    {
        /// <summary>
        /// The runtime's default TaskCanceledException message, lowercased once. Matching is a
        /// case-insensitive substring test, so it depends on the language of the runtime's
        /// messages.
        /// </summary>
        private static readonly string _exceptionMessage = new TaskCanceledException().Message.ToLowerInvariant();
        public bool IsSevere => false;

        public bool IsMatch(string error)
        {
            return error.ToLowerInvariant().Contains(_exceptionMessage);
        }
    }

    internal class OperationCanceledExceptionSeverityRule : ISeverityRule
    {
        /// <summary>
        /// Same approach for the default OperationCanceledException message.
        /// </summary>
        private static readonly string _exceptionMessage = new OperationCanceledException().Message.ToLowerInvariant();
        public bool IsSevere => false;

        public bool IsMatch(string error)
        {
            return error.ToLowerInvariant().Contains(_exceptionMessage);
        }
    }

    internal class HttpRequestExceptionSeverityRule : ISeverityRule
    {
        /// <summary>
        /// Platform network-failure, timeout and cancellation messages in several languages. Each
        /// is matched as a case-sensitive substring, so adding a message that a provider returns
        /// makes that error count as not severe.
        /// </summary>
        private static readonly string[] _networkErrors =
        {
            "Failed to fetch", "NetworkError when attempting to fetch resource.", "Load failed",
            "A server with the specified hostname could not be found.", "Es wurde kein Server mit dem angegebenen Hostnamen gefunden.", "Impossibile trovare un server con il nome host specificato.", "未能找到使用指定主机名的服务器。",
            "The Internet connection appears to be offline.", "Internetanslutningen verkar vara nedkopplad.",
            "Could not connect to the server.", "Impossible de se connecter au serveur.", "Verbindung zum Server konnte nicht hergestellt werden.", "Не удалось подключиться к серверу.", "يبدو أنه لا يوجد اتصال بالإنترنت.", "无法连接服务器。",
            "The network connection was lost.", "A conexão de rede foi perdida.", "A hálózati kapcsolat megszakadt.", "A ligação de rede foi cortada.", "Ağ bağlantısı kesildi.", "Conexiunea de rețea a fost pierdută.", "De netwerkverbinding is verbroken.", "Die Netzwerkverbindung wurde unterbrochen.", "La conexión de red se ha perdido.", "La conexión de red se perdió.",
            "La connessione è stata persa.", "La connexion réseau a été perdue.", "La connexió de xarxa s’ha perdut.", "Mistet nettverksforbindelsen.", "Netværksforbindelsen gik tabt.", "Nätverksanslutningen förlorades.", "Połączenie sieciowe zostało przerwane.", "Veza s mrežom je prekinuta.", "la connessione è stata persa.", "Đã mất kết nối mạng.",
            "Сетевое соединение потеряно.", "החיבור לרשת אבד.", "تم فقدان اتصال الشبكة.", "キャンセルしました", "ネットワーク接続が切れました。", "已取消", "網絡連線中斷。", "網路連線中斷。", "The request timed out.",
            "Begäran nådde en maxtidsgräns.", "Esgotou-se o tempo limite da solicitação.", "Il tempo di attesa della richiesta è scaduto.", "La requête a expiré.", "Przekroczenie limitu czasu żądania.", "Se agotó el tiempo de espera.", "Se ha agotado el tiempo de espera.",
            "Tempo di richiesta scaduto.", "Temps esgotat per a la sol·licitud.", "Zeitüberschreitung bei der Anforderung.", "Превышен лимит времени на запрос.", "انتهت مهلة الطلب.", "データベースの要求が時間切れになりました。", "要求逾時。", "요청한 시간이 초과되었습니다."
        };

        public bool IsSevere => false;

        public bool IsMatch(string error)
        {
            return _networkErrors.Any(networkErrorString => error.Contains(networkErrorString));
        }
    }
}
