/*
 * Adds a product code to the base authentication settings, plus a client id, app scope and
 * required scope for each identity provider type.
 */
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Base.Shared.Model.Constants
{
    public interface IAuthenticationParameters : IAuthenticationParametersBase
    {
        string ProductCode { get; }

        string GetClientId(IdentityProviderType identityProviderType);

        string GetAppScope(IdentityProviderType identityProviderType);

        string RequiredScope(IdentityProviderType identityProviderType);
    }
}
