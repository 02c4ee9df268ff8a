/*
 * Pulls, stores and pushes the documents attached to one kind of parent entity; subclasses give
 * the parent type and the queue command used for sending. PullDocuments downloads each parent's
 * documents into an in-memory cache entry and records whether the download succeeded. Persist
 * later writes only the successful entries to the document and link repositories and then empties
 * the cache. Callers therefore pull for every parent first and call Persist once afterwards.
 * PushDocuments queues documents that still have no document number for upload, unless they are
 * already queued.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Exceptions;

namespace Veldatix.Base.App.Replicator.ItemReplicators
{
    public abstract class DocumentReplicatorBase<TParent> : IDocumentReplicator<TParent> where TParent : ModelBase
    {
        private readonly IBlobExtensionFactory _blobExtensionFactory;
        /// <summary>
        /// Holds one entry per PullDocuments call until Persist runs. Entries are kept even for
        /// failed pulls, but only successful ones are written.
        /// </summary>
        private readonly List<EntityDocumentCache<TParent>> _cache = new List<EntityDocumentCache<TParent>>();
        private readonly IDocumentLinkRepository _documentLinkRepository;
        private readonly IDocumentCommunicator<TParent> _documentCommunicator;
        private readonly IDocumentRepository _documentRepository;
        private readonly IDocumentService _documentService;
        private readonly ILoggerService _loggerService;
        private readonly IMessageQueueChecker _messageQueueChecker;
        private readonly INormalPrioMessageQueue _normalPrioMessageQueue;

        protected DocumentReplicatorBase(IDocumentService documentService, IBlobExtensionFactory blobExtensionFactory,
            IDocumentCommunicator<TParent> documentCommunicator, IDocumentRepository documentRepository,
            IDocumentLinkRepository documentLinkRepository, ILoggerService loggerService,
            IMessageQueueChecker messageQueueChecker, INormalPrioMessageQueue normalPrioMessageQueue)
        {
            _documentService = documentService;
            _blobExtensionFactory = blobExtensionFactory;
            _documentCommunicator = documentCommunicator;
            _documentRepository = documentRepository;
            _documentLinkRepository = documentLinkRepository;
            _loggerService = loggerService;
            _messageQueueChecker = messageQueueChecker;
            _normalPrioMessageQueue = normalPrioMessageQueue;
        }

        public abstract string SendDocumentCommand { get; }
        public abstract DocumentParentType DocumentParentType { get; }

        /// <summary>
        /// Returns false on failure instead of throwing. A missing network is not logged, while any
        /// other exception is logged as an error.
        /// </summary>
        public async Task<bool> PullDocuments(string companyName, TParent parent)
        {
            var entityPull = new EntityDocumentCache<TParent>(parent);
            try
            {
                entityPull.Docs = await _documentCommunicator.PullDocumentsAsync(companyName, parent);
                entityPull.Succeeded = true;
                return true;
            }
            catch (NoNetworkException)
            {
                return false;
            }
            catch (System.Exception exception)
            {
                _loggerService.Error(exception);
                return false;
            }
            finally
            {
                // Running in finally adds the entry in every outcome, so each call is accounted
                // for in Persist.
                _cache.Add(entityPull);
            }
        }

        public void Persist()
        {
            // Stale documents are removed before each pulled one is upserted, so the local set for
            // the parent ends up matching the server result.
            foreach (var entityPull in _cache)
            {
                if (entityPull.Succeeded)
                {
                    deleteDocumentsNotInCache(entityPull.Parent, entityPull.Docs);
                    foreach (var document in entityPull.Docs)
                    {
                        flushDocument(document);
                        flushDocumentLink(entityPull.Parent, document);
                    }
                }
            }

            _cache.Clear();
        }

        public void PushDocuments(string companyName, int? parentIdx)
        {
            // An empty DocumentNo marks a document created on the device that has not yet been
            // sent.
            var documentsToPush = _documentRepository.GetLinkedDocuments(DocumentParentType, parentIdx).Where(d => string.IsNullOrEmpty(d.DocumentNo));
            if (!documentsToPush.Any())
            {
                return;
            }

            var parentType = DocumentParentType.ToString();
            foreach (var document in documentsToPush)
            {
                var documentIdx = (int)document.Idx;
                var documentLink = _documentLinkRepository.Get(dl =>
                    dl.DocumentIdx == documentIdx && dl.ParentType == parentType);
                // The queue check stops the same link from being queued twice when PushDocuments
                // is called again before the queue is processed.
                if (!_messageQueueChecker.IsQueued(documentLink))
                {
                    _normalPrioMessageQueue.AddToQueue(companyName, documentLink, SendDocumentCommand);
                }
            }
        }

        public void PushDocuments(string companyName, TParent parent)
        {
            PushDocuments(companyName, parent.Idx);
        }

        /// <summary>
        /// Reuses the Idx of an existing link with the same parent type, parent and document, so
        /// repeated Persist runs update the link instead of adding duplicates.
        /// </summary>
        private void flushDocumentLink(TParent parent, Document document)
        {
            var documentLink = new DocumentLink
            {
                ParentType = DocumentParentType.ToString(),
                ParentIdx = parent.Idx,
                DocumentIdx = document.Idx
            };

            if (_documentLinkRepository.TryGet(documentLink.ParentType, documentLink.ParentIdx,
                documentLink.DocumentIdx, out var existing))
            {
                documentLink.Idx = existing.Idx;
                _documentLinkRepository.Modify(documentLink, false);
            }
            else
            {
                _documentLinkRepository.Insert(documentLink, InsertOptions.None);
            }
        }

        /// <summary>
        /// Only documents that have a DocumentNo and are missing from the pulled list are unlinked.
        /// The document itself is removed only when no other link uses it. Example: the parent
        /// links A, B and an unsent document, and the server returns only A; B is unlinked and the
        /// unsent document is kept.
        /// </summary>
        private void deleteDocumentsNotInCache(TParent parent, IEnumerable<Document> documents)
        {
            var documentParentType = DocumentParentType.ToString();
            var parentIdx = (int) parent.Idx;
            var linksInRepo = _documentLinkRepository.FindSet(x => x.ParentType == documentParentType && x.ParentIdx ==  parentIdx);

            foreach (var linkInRepo in linksInRepo)
            {
                var documentInRepo = _documentRepository.GetByIdx(linkInRepo.DocumentIdx);
                if (!string.IsNullOrEmpty(documentInRepo.DocumentNo) && !documents.Any(x => x.DocumentNo == documentInRepo.DocumentNo))
                {
                    _documentRepository.RemoveLink(DocumentParentType, parentIdx, documentInRepo.Idx);
                    _documentRepository.RemoveDocIfNoLinkExist(documentInRepo.Idx);
                }
            }
        }


        /// <summary>
        /// Matches on DocumentNo. For an existing row, the pulled data is saved over it with the
        /// stored Idx and BlobIdx, and the stored thumbnail is kept only when the stored blob holds
        /// content.
        /// </summary>
        private void flushDocument(Document document)
        {
            if (_documentRepository.TryGet(document.DocumentNo, out var existing))
            {
                document.Idx = existing.Idx;
                document.BlobIdx = existing.BlobIdx;
                var blobExtension = _blobExtensionFactory.GetBlobExtension<Document>(document, _documentRepository);
                if (blobExtension != null)
                {
                    var blob = blobExtension.GetBlob();
                    if (blob.Length != 0)
                    {
                        document.Thumbnail = existing.Thumbnail;
                    }
                }

                _documentRepository.Modify(document, false);
                return;
            }
            
            // flushDocumentLink runs next and builds the link from document.Idx, so that value
            // must be set once this insert completes.
            _documentRepository.Insert(document, InsertOptions.UpdateIdx);
        }
    }
}
