/*
 * Reads the versions endpoint into an AppConfig and returns it unchanged. The local is named
 * appSetup though it holds an AppConfig.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Communicator.Communicators
{
    public class VersionCommunicator : IVersionCommunicator
    {
        private readonly IReadCommunicator _readCommunicator;

        public VersionCommunicator(IReadCommunicator readCommunicator)
        {
            _readCommunicator = readCommunicator;
        }

        public async Task<AppConfig> GetProxyAndNavVersions()
        {
            var appSetup = await _readCommunicator
                .GetRequestAsync<AppConfig>("versions");
            return appSetup;
        }
    }
}
