/*
 * Fetches the list of allowed file extensions from the server through the shared read
 * communicator, which resolves the URL, retries on TaskCanceledException and turns the JSON body
 * into AllowedFileExtension items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Communicator.Communicators
{
    public class AllowedFileExtensionCommunicator : IAllowedFileExtensionCommunicator
    {
        private readonly IReadCommunicator _readCommunicator;

        public AllowedFileExtensionCommunicator(IReadCommunicator readCommunicator)
        {
            _readCommunicator = readCommunicator;
        }
        
        public async Task<IEnumerable<AllowedFileExtension>> GetAllowedFileExtensionsAsync()
        {
            // The path lacks "api/v", so UrlBuilder prepends "api/v1/" before adding the proxy
            // address.
            const string url = "allowedfileextentions";
            var result = await _readCommunicator.GetRequestAsync<IEnumerable<AllowedFileExtension>>(url);
            return result;
        }
    }
}
