/*
 * Requests the getorders data for one project of a company, building the path from both
 * identifiers and leaving the read itself to the injected read communicator.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Communicators;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Communicator.Communicators
{
    public class GetOrderCommunicator : IGetOrderCommunicator
    {
        private readonly IReadCommunicator _readCommunicator;

        public GetOrderCommunicator(IReadCommunicator readCommunicator)
        {
            _readCommunicator = readCommunicator;
        }

        public Task<GetOrderDataComposite> GetGetOrdersAsync(string companyName, string projectNo)
        {
            // For example, company "Acme" and project "P1" give companies/Acme/getorders/P1, for
            // values that UrlSafe leaves as they are.
            string url = $"companies/{companyName.UrlSafe()}/getorders/{projectNo.UrlSafe()}";
            return _readCommunicator.GetRequestAsync<GetOrderDataComposite>(url);
        }
    }
}
