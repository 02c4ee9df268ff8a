/*
 * Declares a synchronous check returning whether an internet connection is available.
 */
namespace Veldatix.Base.App.Interface.Services
{
    public interface INetworkConnectivityChecker
    {
        bool InternetConnectionAvailable();
    }
}
