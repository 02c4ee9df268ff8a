/*
 * Declares a CloseApplication call and a read-only IsRequested flag.
 */
namespace Veldatix.Base.App.Interface.Services
{
    public interface ICloseApplicationService
    {
        bool IsRequested { get; }

        void CloseApplication();
    }
}
