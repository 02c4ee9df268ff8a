/*
 * Builds the company-scoped applications path for one project and fetches it as an
 * ApplicationDataComposite through the injected read communicator, which carries out the actual
 * request.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Communicators;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Communicator.Communicators
{
    public class ApplicationCommunicator : IApplicationCommunicator
    {
        private readonly IReadCommunicator _readCommunicator;

        public ApplicationCommunicator(IReadCommunicator readCommunicator)
        {
            _readCommunicator = readCommunicator;
        }

        public Task<ApplicationDataComposite> GetApplicationsAsync(string companyName, string projectNo)
        {
            // Both the company name and the project number pass through UrlSafe before being
            // joined, so they enter the path the same way.
            string url = $"companies/{companyName.UrlSafe()}" +
                         $"/applications/{projectNo.UrlSafe()}";
            return _readCommunicator.GetRequestAsync<ApplicationDataComposite>(url);
        }
    }
}
