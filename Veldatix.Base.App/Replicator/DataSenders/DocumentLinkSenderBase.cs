/*
 * Sends a document attached to a parent entity of type T. It claims queue items for DocumentLink
 * entities that carry this sender's command, loads the link and then the document and parent it
 * points to. It then posts the document with its blob through the document communicator. After a
 * successful post, the document records the returned document number and is marked Sent, so later
 * items for the same document are acknowledged without posting again.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Prism.Services;

namespace Veldatix.Base.App.Replicator.DataSenders
{
    public abstract class DocumentLinkSenderBase<T> : DataSenderBase<T> where T : ModelBase // T = Entity type of linked parent
    {
        private readonly IDocumentRepository _documentRepository;
        private readonly IBlobExtensionFactory _blobExtensionFactory;
        private readonly IRepository<T> _parentRepository; // Linked repository
        private readonly IDocumentCommunicator<T> _documentCommunicator;
        private readonly IDocumentLinkRepository _documentLinkRepository;
        public abstract string SendEntityDocumentCommand { get; } // Linked command for parent

        protected abstract string ErrorDescription(Document document, T model);

        protected DocumentLinkSenderBase(IDocumentRepository documentRepository,
            IBlobExtensionFactory blobExtensionFactory, IRepository<T> parentRepository, 
            IDocumentLinkRepository documentLinkRepository,
            IDeviceService deviceService,
            IPageDialogService pageDialogService, 
            IDocumentCommunicator<T> documentCommunicator, IReplicationMessageErrorCodeHandler replicationMessageErrorCodeHandler)
            : base(pageDialogService, deviceService, replicationMessageErrorCodeHandler)
        {
            _documentRepository = documentRepository;
            _blobExtensionFactory = blobExtensionFactory;
            _parentRepository = parentRepository;
            _documentLinkRepository = documentLinkRepository;
            _documentCommunicator = documentCommunicator;
        }

        /// <summary>
        /// Replaces the base match on T's name: items refer to DocumentLink, and the command tells
        /// apart the senders for different parent types.
        /// </summary>
        public override bool IsMatch(IQueueItem item)
        {
            return item.RelatedEntityName == typeof(DocumentLink).Name && item.Command == SendEntityDocumentCommand;
        }
        public override async Task<bool> Send(IQueueItem item)
        {
            // When the link no longer exists, success is reported without sending anything.
            if (!_documentLinkRepository.TryGetByIdx(item.RelatedEntityIdx, out var documentLink))
            { 
                return true; // DocumentLink have been deleted
            }
            var document = _documentRepository.GetByIdx(documentLink.DocumentIdx);
            var parent = _parentRepository.GetByIdx(documentLink.ParentIdx);
            var response = await SendDocument(item, parent, document);
            return response;
        }

        protected virtual async Task<bool> SendDocument(IQueueItem item, T parent, Document document)
        {
            // A document that is already Sent is reported as done without another post.
            if (document.TransmissionStatus == TransmissionStatus.Sent)
            {
                return true;
            }
            var blob = _blobExtensionFactory.GetBlobExtension(document, _documentRepository).GetBlob();
            // If the post throws, the exception leaves this method before the status changes, so
            // the document stays unsent.
            var result = await _documentCommunicator.PostDocumentAsync(parent, document, blob);
            document.DocumentNo = result.DocumentNo;
            document.TransmissionStatus = TransmissionStatus.Sent;
            // The returned number and the Sent status are saved only after a successful post, and
            // the method then reports success.
            _documentRepository.Modify(document);

            return true;
        }
    }
}
