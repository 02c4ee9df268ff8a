/*
 * Declares starting a service, with an initial-start flag defaulting to false, and stopping it.
 */
namespace Veldatix.Base.App.Interface.Services
{
    public interface IAutoRefreshTokenService
    {
        void Start(bool initialStart = false);

        void Stop();
    }
}
