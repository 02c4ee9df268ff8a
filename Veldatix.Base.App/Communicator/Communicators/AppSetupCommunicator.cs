/*
 * Loads the setup for the company held in the login's SetupCompany from companies/{company}/setup.
 * The company is passed through UrlSafe before it goes into the path, and the result is returned
 * as received.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Services;

namespace Veldatix.Base.App.Communicator.Communicators
{
    public class AppSetupCommunicator : IAppSetupCommunicator
    {
        private readonly ILogin _login;
        private readonly IReadCommunicator _readCommunicator;

        public AppSetupCommunicator(ILogin login, IReadCommunicator readCommunicator)
        {
            _login = login;
            _readCommunicator = readCommunicator;
        }

        public async Task<AppSetup> GetAppSetupAsync()
        {
            var appSetup = await _readCommunicator
                .GetRequestAsync<AppSetup>($"companies/{_login.SetupCompany.UrlSafe()}/setup");
            return appSetup;
        }
    }
}
