/*
 * Declares three authentication states, with None as the default value 0.
 */
namespace Veldatix.Base.App.Model.Enums
{
    public enum AuthenticationStatus
    {
        None,
        Authenticated,
        LoggedOut

    }
}
