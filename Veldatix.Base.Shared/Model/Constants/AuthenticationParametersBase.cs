/*
 * Fixed relative paths and settings for an identity-server login flow, with the two redirect
 * targets left abstract for each app to supply. Its members have the same names as those of
 * IAuthenticationParametersBase.
 */
namespace Veldatix.Base.Shared.Model.Constants
{
    public abstract class AuthenticationParametersBase
    {
        public string ClientSecret => "secret";
        public string AuthorizeUri => "identity/connect/authorize";
        public string EndSessionUri => "identity/connect/endsession";
        public string LogoutFlowUri => "identity/logout";
        public string RedirectLogInUri => "identity/callbacklogin";
        public string RedirectLogOutUri => "identity/callbacklogout";
        public string SigninUriPartial => "/identity/login";
        /// <summary>
        /// Requests both an ID token and an access token, the OpenID Connect implicit-flow response
        /// type.
        /// </summary>
        public string LoginAuthResponseType => "id_token token";

        public abstract string RedirectCallbackLoginUrl { get; }
        public abstract string PostLogoutRedirectUri { get; }
    }
}
