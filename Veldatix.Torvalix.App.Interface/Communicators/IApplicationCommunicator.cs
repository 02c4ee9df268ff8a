/*
 * Declares an asynchronous fetch of application data for one company and project number, returned
 * as an ApplicationDataComposite.
 */
using System.Threading.Tasks;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

namespace Veldatix.Torvalix.App.Interface.Communicators
{
    public interface IApplicationCommunicator
    {
        Task<ApplicationDataComposite> GetApplicationsAsync(string companyName, string projectNo);
    }
}
