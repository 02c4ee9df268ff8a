namespace Veldatix.Base.Shared.Model.Enums
{
    public enum IdentityProviderType
    {
        None = 0,
        GAP = 1,
        IdentityServer3 = 2,
        IdentityServer4 = 3,
        Azure = 4,
        Claims = 5,
        Veldatix = 6,
        IdentityServer = 7,

        Gap = GAP,
        Is3 = IdentityServer3
    }
}
