/*
 * Supplies the fixed sign-in settings for this app by overriding or adding to a shared base:
 * client ids, scopes and redirect targets. The methods that take an identity provider type ignore
 * it and return the same value for every provider.
 */
using Veldatix.Base.Shared.Model.Constants;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Constants
{
    public class AuthenticationParameters : AuthenticationParametersBase, IAuthenticationParameters, IAuthenticationParametersBase
    {
        public string ProductCode => "TORVALIX";
        public string ClientName => "Client for TORVALIX";
        public string ClientId => "TORVALIX";
        public string ClientIdGap => "TORVALIX";
        /// <summary>
        /// Gives "openid profile offline_access osaapp", since RequiredScope is "osaapp".
        /// </summary>
        public string AppScope => "openid profile offline_access " + RequiredScope;

        public string RequiredScope => "osaapp";

        public string ClientIdCc => "Veldatix.Torvalix.App.CC";

        public string GetClientId(IdentityProviderType identityProviderType) => ClientId;

        public string GetAppScope(IdentityProviderType identityProviderType) => AppScope;
        /// <summary>
        /// Explicit so this method can share the name of the RequiredScope property.
        /// </summary>
        string IAuthenticationParameters.RequiredScope(IdentityProviderType identityProviderType) => RequiredScope;

        /// <summary>
        /// Both callbacks use the app's custom scheme with different paths.
        /// </summary>
        public override string RedirectCallbackLoginUrl => "veldatix.torvalix://callbackLogin";
        public override string PostLogoutRedirectUri => "veldatix.torvalix://callbackLogout";
    }
}
