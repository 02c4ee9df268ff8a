/*
 * Declares a read-only string identifier for the device.
 */
namespace Veldatix.Base.App.Interface.Services
{
    public interface IDeviceIdProvider
    {
        string DeviceId { get; }

    }
}
