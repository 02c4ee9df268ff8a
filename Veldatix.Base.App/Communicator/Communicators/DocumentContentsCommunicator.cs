/*
 * Downloads a document's contents from documents/{ParentNo}/contents as text. It picks the read
 * style from the identity provider in the app config.
 */
using System.Text;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;

namespace Veldatix.Base.App.Communicator.Communicators
{
    public class DocumentContentsCommunicator : IDocumentContentsCommunicator
    {
        private readonly IReadCommunicator _readCommunicator;
        private readonly IAppConfigRepository _appConfigRepository;

        public DocumentContentsCommunicator(IReadCommunicator readCommunicator, IAppConfigRepository appConfigRepository)
        {
            _readCommunicator = readCommunicator;
            _appConfigRepository = appConfigRepository;
        }

        public async Task<string> GetContentAsync(IFileDownload download)
        {
            // The config is read on every call. Veldatix identity uses the streamed read typed as
            // string. Any other provider reads raw bytes and decodes them as UTF-8 here.
            if (_appConfigRepository.Get().IdentityProviderType == IdentityProviderType.Veldatix)
            {
                var doc = await _readCommunicator.GetRequestStreamAsync<string>($"documents/{download.ParentNo.UrlSafe()}/contents", download);
                return doc;
            }
            var bin = await _readCommunicator.GetRequestStreamAsBinaryAsync($"documents/{download.ParentNo.UrlSafe()}/contents", download);
            return Encoding.UTF8.GetString(bin);
        }
    }
}
