/*
 * Declares a parameterless call returning a DeviceOrientation value.
 */
using Veldatix.Base.App.Interface.Enums;

namespace Veldatix.Base.App.Interface.Services
{
    public interface IOrientationService
    {
        DeviceOrientation GetOrientation();
    }
}
