/*
 * Declares an asynchronous fetch of company-wide data, keyed only by company name and returned as
 * a CommonDataComposite.
 */
using System.Threading.Tasks;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

namespace Veldatix.Torvalix.App.Interface.Communicators
{
    public interface ICommonDataCommunicator
    {
        Task<CommonDataComposite> GetCommonDataAsync(string companyName);
    }
}
