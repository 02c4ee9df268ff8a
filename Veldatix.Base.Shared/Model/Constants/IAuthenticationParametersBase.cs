/*
 * Read-only authentication settings: client credential, authorize, end-session and logout paths,
 * login and logout redirects, sign-in path and response type.
 */
namespace Veldatix.Base.Shared.Model.Constants
{
    public interface IAuthenticationParametersBase
    {
        string ClientSecret { get; }
        string AuthorizeUri { get; }
        string EndSessionUri { get; }
        string LogoutFlowUri { get; }
        string RedirectLogInUri { get; }
        string RedirectLogOutUri { get; }
        string SigninUriPartial { get; }
        string LoginAuthResponseType { get; }
        string RedirectCallbackLoginUrl { get; }
        string PostLogoutRedirectUri { get; }
    }
}
