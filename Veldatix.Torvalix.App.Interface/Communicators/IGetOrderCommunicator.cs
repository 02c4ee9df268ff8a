/*
 * Declares an asynchronous fetch of GetOrder data for one company and project number, returned as
 * a GetOrderDataComposite.
 */
using System.Threading.Tasks;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

namespace Veldatix.Torvalix.App.Interface.Communicators
{
    public interface IGetOrderCommunicator
    {
        Task<GetOrderDataComposite> GetGetOrdersAsync(string companyName, string projectNo);
    }
}
