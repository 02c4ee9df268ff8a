/*
 * Declares asynchronous project fetches per company, either for all projects or for one project by
 * its number.
 */
using System.Threading.Tasks;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

namespace Veldatix.Torvalix.App.Interface.Communicators
{
    public interface IProjectCommunicator
    {
        Task<ProjectDataComposite> GetProjectsAsync(string companyName);
        /// <summary>
        /// The optional maintenanceAndRenovation flag is false when callers omit it.
        /// </summary>
        Task<ProjectDataComposite> GetProjectAsync(string companyName, string projectNo, bool maintenanceAndRenovation = false);
    }
}
