/*
 * Three login states, with LoggedOutDone first so that it is the default value.
 */
namespace Veldatix.Base.App.Interface.Enums
{
    public enum LoginState
    {
        LoggedOutDone,
        LoggedInDone,
        NotLoggedIn
    }
}
