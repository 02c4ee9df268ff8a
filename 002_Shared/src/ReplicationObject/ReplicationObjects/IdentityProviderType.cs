namespace Veldatix.Base.Shared.Model.Enums
{
    public enum IdentityProviderType
    {
        None = 0,
        GAP = 1,
        IdentityServer3 = 2,
        IdentityServer4 = 3
    }
}
