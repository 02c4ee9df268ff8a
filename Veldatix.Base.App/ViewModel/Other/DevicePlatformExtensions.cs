/*
 * Adds a check on the Prism device service for whether the runtime platform is reported as UWP.
 */
using Prism.Services;

namespace Veldatix.Base.App.ViewModel.Other
{
    public static class DevicePlatformExtensions
    {
        public static bool IsUWP(this IDeviceService deviceService)
        {
            return deviceService.DeviceRuntimePlatform == "UWP";
        }
    }
}
