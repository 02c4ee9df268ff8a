/*
 * Reports whether the device currently has full internet access, treating local-only or
 * constrained access as unavailable.
 */
using Veldatix.Base.App.Interface.Services;
using Xamarin.Essentials;

namespace Veldatix.Base.App.Service.Other
{
    public class NetworkConnectivityChecker : INetworkConnectivityChecker
    {
        public bool InternetConnectionAvailable()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }
    }
}
