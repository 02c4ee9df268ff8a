/*
 * Declares a read-only version string and a GetPID call returning a long.
 */
namespace Veldatix.Base.App.Interface.Services
{
    public interface IVersionService
    {
        string Version { get; }

        long GetPID();
    }
}
