/*
 * Fetches a company's common data as a CommonDataComposite by building a path from the company
 * name and handing it to the injected read communicator.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Communicators;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Communicator.Communicators
{
    public class CommonDataCommunicator : ICommonDataCommunicator
    {
        private readonly IReadCommunicator _readCommunicator;

        public CommonDataCommunicator(IReadCommunicator readCommunicator)
        {
            _readCommunicator = readCommunicator;
        }

        public async Task<CommonDataComposite> GetCommonDataAsync(string companyName)
        {
            string url = $"companies/{companyName.UrlSafe()}/commondata";
            // Because this method is async and awaits, an exception thrown by GetRequestAsync
            // lands on the returned task instead of reaching the caller directly.
            return await _readCommunicator.GetRequestAsync<CommonDataComposite>(url);
        }
    }
}
