/*
 * Reads company project data through the injected read communicator, either the whole project list
 * or a single project; both calls return a ProjectDataComposite, and only the single-project call
 * adds query parameters.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Communicator;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Communicators;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Communicator.Communicators
{
    public class ProjectCommunicator : IProjectCommunicator
    {
        private readonly IReadCommunicator _readCommunicator;

        public ProjectCommunicator(IReadCommunicator readCommunicator)
        {
            _readCommunicator = readCommunicator;
        }

        public Task<ProjectDataComposite> GetProjectsAsync(string companyName)
        {
            return _readCommunicator.GetRequestAsync<ProjectDataComposite>($"companies/{companyName.UrlSafe()}/projects");
        }

        public Task<ProjectDataComposite> GetProjectAsync(string companyName, string projectNo, bool maintenanceAndRenovation = false)
        {
            // The query object is built with createTimestamp set to true, and the
            // maintenanceAndRenovation flag is added even when it is false.
            var queryParameters = new QueryParameters(createTimestamp: true)
            {
                {"maintenanceAndRenovation", maintenanceAndRenovation}
            };
            
            // No separator is inserted after the project number, so the query text comes entirely
            // from the string form of queryParameters.
            return _readCommunicator.GetRequestAsync<ProjectDataComposite>($"companies/{companyName.UrlSafe()}/projects/{projectNo.UrlSafe()}{queryParameters}");
        }
    }
}
