/*
 * Downloads the file content of a document that already exists locally and attaches it to that
 * document. PullContentAsync looks up the document by the download's parent number and fetches the
 * content as a base64 string. It stores the decoded bytes as the document's blob, builds a
 * thumbnail from them and marks the content as matching the document's current version.
 */
using System;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Replicator.ItemReplicators
{
    public class DocumentContentsReplicator : IDocumentContentsReplicator
    {
        private readonly IBlobExtensionFactory _blobExtensionFactory;
        private readonly IDocumentContentsCommunicator _documentContentsCommunicator;
        private readonly IDocumentRepository _documentRepository;
        private readonly IDocumentService _documentService;

        public DocumentContentsReplicator(IDocumentRepository documentRepository,
            IDocumentContentsCommunicator documentContentsCommunicator, IBlobExtensionFactory blobExtensionFactory,
            IDocumentService documentService)
        {
            _documentRepository = documentRepository;
            _documentContentsCommunicator = documentContentsCommunicator;
            _blobExtensionFactory = blobExtensionFactory;
            _documentService = documentService;
        }

        public async Task PullContentAsync(IFileDownload download)
        {
            // A document must already be stored under download.ParentNo; otherwise an
            // ArgumentException is thrown before any network call.
            if (!_documentRepository.TryGet(download.ParentNo, out var document))
            {
                throw new ArgumentException("The document with No. " + download.ParentNo +
                                            " from which the contents were attempted to being pulled, did not exist");
            }

            var base64String = await _documentContentsCommunicator.GetContentAsync(download);
            var blobExtension =
                _blobExtensionFactory.GetBlobExtension<Document>(document, _documentRepository);
            // Convert.FromBase64String throws if the server text is not valid base64, and in that
            // case no blob is written.
            var blob = Convert.FromBase64String(base64String);
            blobExtension.InsertBlob(blob);
            document.Thumbnail = await _documentService.GetDocumentThumbnail(blob, document.FileName);
            // Copying the metadata version into the content version fields records which version
            // the stored bytes belong to.
            document.ContentMajorVersion = document.MajorVersion;
            document.ContentMinorVersion = document.MinorVersion;
            // One Modify call saves the thumbnail and content versions together, after the blob
            // has been written.
            _documentRepository.Modify(document, false);
        }
    }
}
