using Veldatix.Base.App.Model.Enums;

using System;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace Veldatix.Base.App.Interface.Services
{
    public interface IAuthorizationService
    {

        /// <summary>
        /// These checks all return a LoginCheckStatus rather than a bool.
        /// </summary>
        Task<LoginCheckStatus> IsAuthorizationStillValid();

        /// <summary>
        /// Refreshes the token if the expire time is close to expiration. Returns the LoginCheckStatus representing the state
        /// </summary>
        /// <returns></returns>
        Task<LoginCheckStatus> TryRefreshBecauseExpiryIsNear();

        /// <summary>
        /// Uses the id4 refresh token to auto log-in without user interaction. If the refresh_token has expired, the user
        /// will be logged out. Returns the LoginCheckStatus representing the state.
        /// 
        /// </summary>
        /// <returns></returns>
        Task<LoginCheckStatus> RefreshToken();

        /// <summary>
        /// Login url lookup and login flows are async, while logout and callback processing are
        /// synchronous.
        /// </summary>
        Task<string> GetInitiateGapLogInUrl();

        Task<string> GetLogoutOidcUrl();

        void LogoutOidc();

        Task InitiateGapLogIn();

        /// <summary>
        /// Takes a username and password directly and returns a bool, not a LoginCheckStatus.
        /// </summary>
        Task<bool> LoginIdentityServer4(string username, string password);

        void ProcessLogoutCallbackIntent(string dataString);

        void ProcessLoginCallbackIntent(string dataString);

        /// <summary>
        /// Takes the correlation id, the callback url and the CSRF token paired with the authorize
        /// url by GetAuthorizeRequestUrl.
        /// </summary>
        bool ProcessAuthTokens(Guid correlationId, string url, string csrfToken);

        Task UpdateEndpoints(string newProxyUrl);

        (string url, string csrfToken) GetAuthorizeRequestUrl();

        string GetEndSessionRequestUrl();

        /// <summary>
        /// These classify a WebView navigation result as a failed logout or a failed login.
        /// </summary>
        bool IsLogOutFailure(WebNavigatedEventArgs result);

        bool IsLogInFailure(WebNavigatedEventArgs result);

        bool IsRedirectLogInUri(string url);

        bool IsLogoutFlowUri(string url);

        /// <summary>
        /// reason is optional and defaults to null.
        /// </summary>
        void ForceClientLogout(Guid correlationId, string reason = null);

        void SaveWebViewCookies();
    }
}
