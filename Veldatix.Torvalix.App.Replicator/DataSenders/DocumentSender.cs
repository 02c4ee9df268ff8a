/*
 * Uploads a stored document's content to the backend together with the records it is linked to,
 * then saves the backend's document number and marks the document transmitted. Send skips
 * documents that are missing, already transmitted or unlinked, and reads the content through a
 * blob extension. When the OData feature is available, each link becomes a backend table plus
 * parent id. Otherwise getDocumentParentIdentifiers uses getDocumentParentIdentifier to resolve
 * each parent record by reflection into typed keys, and it can refuse the send. The resource
 * company comes from app configuration read once in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Replicator.DataSenders;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.FeatureToggles;
using Prism;
using Prism.Services;
using DocumentParentType = Veldatix.Torvalix.App.Model.Enums.DocumentParentType;


namespace Veldatix.Torvalix.App.Replicator.DataSenders
{
    public class DocumentSender : DataSenderBase<Document>
    {
        private readonly ITorvalixDocumentRepository _documentRepository;
        private readonly IDocumentLinkRepository _documentLinkRepository;
        private readonly IProjectRepository _projectRepository;
        private readonly IGetOrderRepository _getOrderRepository;
        private readonly IQueueItemRepository _queueItemRepository;
        private readonly IBlobExtensionFactory _blobExtensionFactory;
        private readonly IDocumentCommunicator _documentCommunicator;
        private readonly IAppFeatureController _appFeatureController;
        private readonly AppConfig _appConfig;

        public DocumentSender(ITorvalixDocumentRepository documentRepository, IDocumentLinkRepository documentLinkRepository, IProjectRepository projectRepository, IGetOrderRepository getOrderRepository, IAppConfigRepository appConfigRepository, IQueueItemRepository queueItemRepository, IBlobExtensionFactory blobExtensionFactory, IDocumentCommunicator documentCommunicator, IDeviceService deviceService, IPageDialogService pageDialogService, IAppFeatureController appFeatureController, IReplicationMessageErrorCodeHandler replicationMessageErrorCodeHandler) : base(pageDialogService, deviceService, replicationMessageErrorCodeHandler)
        {
            _documentRepository = documentRepository;
            _documentLinkRepository = documentLinkRepository;
            _projectRepository = projectRepository;
            _getOrderRepository = getOrderRepository;
            _queueItemRepository = queueItemRepository;
            _blobExtensionFactory = blobExtensionFactory;
            _documentCommunicator = documentCommunicator;
            _appFeatureController = appFeatureController;
            // Configuration is read once here, so this instance does not see a ResourceCompany
            // changed later.
            _appConfig = appConfigRepository.Get(false);
        }

        /// <summary>
        /// Returns true after a successful upload and for documents that need no upload. It returns
        /// false only when the non-OData path cannot build valid parent keys.
        /// </summary>
        public override async Task<bool> Send(IQueueItem queueItem)
        {
            if (!_documentRepository.TryGetById(queueItem.RelatedEntityId, out var document))
                return true;

            // A transmitted document is never posted again, so a repeated queue item for it does
            // nothing.
            if (document.TransmissionStatus == TransmissionStatus.Transmitted)
                return true;

            var documentLinks = _documentLinkRepository.FindSet(x => x.DocumentId == document.SystemId).ToList();

            if (!documentLinks.Any())
                return true;

            var byteArray = _blobExtensionFactory.GetBlobExtension(document, _documentRepository).GetBlob();


            Document response;

            if (_appFeatureController.IsODataAvailable())
            {
                var linkedTo = new List<BaseDocumentLink>();

                foreach (var documentLink in documentLinks)
                {
                    // ParentType holds a type name as a string; DocumentParentType converts it to
                    // the backend table enum that is sent with the parent's id.
                    var backendTable = new DocumentParentType(documentLink.ParentType).ToBackendTable();
                    linkedTo.Add(new BaseDocumentLink(backendTable, documentLink.ParentId.Value));
                }

                response = await _documentCommunicator.PostDocumentWithContentAndLinksAsync(_appConfig.ResourceCompany, document, linkedTo,  byteArray);
            }
            else
            {
                if (!getDocumentParentIdentifiers(documentLinks, out var documentParentIdentifiers))
                    return false;

                response = await _documentCommunicator.PostDocumentWithContentAndLinksAsync(_appConfig.ResourceCompany, document, documentParentIdentifiers, byteArray);
            }

            // Only after the post completes is the backend's DocumentNo stored and the document
            // marked Transmitted. DocumentUsageSender later reads that number to tag usages.
            document.DocumentNo = response.DocumentNo;
            document.TransmissionStatus = TransmissionStatus.Transmitted;
            _documentRepository.Modify(document, false);

            return true;
        }

        /// <summary>
        /// Builds one identifier for each link whose ParentType names a model class, plus a
        /// purchase-order identifier for a linked GetOrder, then moves any not-sub-order identifier
        /// to the front. It returns false as soon as a resolved key is empty or starts with null or
        /// an empty string. Links whose type names no model class are skipped.
        /// </summary>
        private bool getDocumentParentIdentifiers(IEnumerable<DocumentLink> documentLinks, out List<DocumentParentIdentifier> documentParentIdentifiers)
        {
            documentParentIdentifiers = new List<DocumentParentIdentifier>();

            // The candidates are the public, concrete classes in the assembly that defines
            // Project, and a link's ParentType must equal one of their simple names.
            var modelTypes = typeof(Project).Assembly.GetExportedTypes().Where(t => t.IsClass && !t.IsAbstract).ToList();

            foreach (var documentLink in documentLinks)
            {
                var documentParentIdentifier = getDocumentParentIdentifier(modelTypes, documentLink);

                if (documentParentIdentifier != null)
                {
                    if (documentParentIdentifier.Key.Length == 0 || documentParentIdentifier.Key[0] == null || documentParentIdentifier.Key[0].ToString() == string.Empty)
                        return false;

                    documentParentIdentifiers.Add(documentParentIdentifier);
                }
            }

            // Only the first GetOrder link is considered. When its purchase order number is set,
            // it adds a SubOrderOCXPONumber identifier keyed as 1 followed by that number.
            var getOrderDocLink = documentLinks.FirstOrDefault(x => x.ParentType == DocumentParentType.GetOrder.ToString());

            if (getOrderDocLink != null && _getOrderRepository.TryGetById(getOrderDocLink.ParentId, out var getOrder))
            {
                if (!string.IsNullOrEmpty(getOrder.PurchaseOrderNo))
                {
                    documentParentIdentifiers.Add(new DocumentParentIdentifier
                    {
                        DocumentParentIdentifierType = DocumentParentIdentifierType.SubOrderOCXPONumber,
                        Key = new object[] { 1, getOrder.PurchaseOrderNo }
                    });
                }
            }

            //Make sure Not Sub Order is Default and first in the List
            var notSubOrderDocumentParentIdentifier = documentParentIdentifiers.FirstOrDefault(x => x.DocumentParentIdentifierType == DocumentParentIdentifierType.SubOrderOCXNotSubOrder);

            if (notSubOrderDocumentParentIdentifier != null)
            {
                // For example, [A, NotSub, PO] becomes [NotSub, A, PO]; only the first
                // not-sub-order entry is moved.
                documentParentIdentifiers.Remove(notSubOrderDocumentParentIdentifier);
                documentParentIdentifiers.Insert(0, notSubOrderDocumentParentIdentifier);
            }

            return true;
        }

        /// <summary>
        /// Closes IRepositoryBase&lt;&gt; over the matched model and resolves it from the Prism
        /// container of the running Xamarin.Forms application. It then fetches the parent through
        /// GetById(Guid?) and asks GetNavKey for the key, cast to object[]. GetNavKey is looked up
        /// on the repository's runtime type rather than on the interface, so the concrete
        /// repository has to expose it publicly.
        /// </summary>
        private DocumentParentIdentifier getDocumentParentIdentifier(List<Type> modelTypes, DocumentLink link)
        {
            var model = modelTypes.FirstOrDefault(x => x.Name == link.ParentType);

            if (model == null)
                return null;

            var repositoryType = typeof(IRepositoryBase<>).MakeGenericType(new Type[] { model });
            var repositoryInstance = ((PrismApplicationBase)Xamarin.Forms.Application.Current).Container.Resolve(repositoryType);
            var getInstance = repositoryType.GetMethod("GetById", new Type[] { typeof(Guid?) }).Invoke(repositoryInstance, new object[] { link.ParentId });

            var identifierType = new DocumentParentType(link.ParentType).ToDocumentParentIdentifierType();
            var key = (object[])repositoryInstance.GetType().GetMethod("GetNavKey").Invoke(repositoryInstance, new object[] { getInstance });

            return new DocumentParentIdentifier
            {
                DocumentParentIdentifierType = identifierType,
                Key = key
            };
        }
    }
    
}
