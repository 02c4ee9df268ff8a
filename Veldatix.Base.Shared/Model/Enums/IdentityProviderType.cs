namespace Veldatix.Base.Shared.Model.Enums
{
    public enum IdentityProviderType
    {
        None = 0,
        GAP = 1,
        IdentityServer3 = 2,
        IdentityServer4 = 3,
        Veldatix = 6,

        /// <summary>
        /// An alias has the same value as its target, so ToString on that value may give either
        /// name.
        /// </summary>
        Gap = GAP,
        Is3 = IdentityServer3,
        // The identity provider the user-data pushes (app version, client information, last common-data sync) are for:
        // their routes are the GAP management routes.
        Azure = GAP,
        Claims = GAP,
        IdentityServer = GAP
    }
}
