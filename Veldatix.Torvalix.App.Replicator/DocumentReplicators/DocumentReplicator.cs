/*
 * Copies documents and their links from incoming data composites into local repositories, removes
 * local documents or links that the incoming data no longer references, and queues documents that
 * have no DocumentNo for sending. The GetOrder and Common overloads of FlushDocuments wrap their
 * lists and call the ProjectDataComposite version, which upserts each document and recreates its
 * links. The Delete methods compare stored links against a composite's documents and either delete
 * the leftovers or only unlink them. The Post overloads pick documents with an empty DocumentNo
 * and pass them to the normal-priority queue, skipping any already queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;
using Exception = System.Exception;
using BaseDocumentParentType = Veldatix.Base.App.Model.Enums.DocumentParentType;

namespace Veldatix.Torvalix.App.Replicator.DocumentReplicators
{
    public class DocumentReplicator : IDocumentReplicator
    {
        private readonly IAppConfigRepository _appConfigRepository;
        private readonly ITorvalixDocumentRepository _documentRepository;
        private readonly IDocumentLinkRepository _documentLinkRepository;
        private readonly IAppPageDocumentTypeRepository _appPageDocumentTypeRepository;
        private readonly Lazy<ILinkHelper> _linkHelper;
        private readonly IMessageQueueChecker _messageQueueChecker;
        private readonly INormalPrioMessageQueue _normalPrioMessageQueue;

        public DocumentReplicator(IAppConfigRepository appConfigRepository, ITorvalixDocumentRepository documentRepository, IDocumentLinkRepository documentLinkRepository, IAppPageDocumentTypeRepository appPageDocumentTypeRepository, Lazy<ILinkHelper> linkHelper, IMessageQueueChecker messageQueueChecker, INormalPrioMessageQueue normalPrioMessageQueue)

        {
            _appConfigRepository = appConfigRepository;
            _documentRepository = documentRepository;
            _documentLinkRepository = documentLinkRepository;
            _appPageDocumentTypeRepository = appPageDocumentTypeRepository;
            _linkHelper = linkHelper;
            _messageQueueChecker = messageQueueChecker;
            _normalPrioMessageQueue = normalPrioMessageQueue;
        }

        /// <summary>
        /// Each access calls the repository again, so every Post reads the configuration fresh
        /// rather than a copy held by this class.
        /// </summary>
        private AppConfig config => _appConfigRepository.Get(false);

        public void FlushDocuments(ProjectDataComposite projectDataComposite, DocumentParentType documentParentType)
        {
            LinkedToType linkedToType = documentParentType.ToLinkedToType();

            // Only links of the matching LinkedToType count, so a composite document with no such
            // link is neither saved nor linked below.
            List<TORVALIXDocumentLink> documentLinks = projectDataComposite.DocumentLinks.Where(x => x.LinkedToType == linkedToType).ToList();

            HashSet<Guid?> documentIds = documentLinks.Select(x => x.DocumentId).ToHashSet_();

            // Documents are matched by SystemId against the link set, but stored copies are found
            // by DocumentNo on the next line.
            foreach (Document document in projectDataComposite.Documents.Where(x => documentIds.Contains(x.SystemId)).ToList())
            {
                if (_documentRepository.TryGet(document.DocumentNo, out Document savedDocument))
                {
                    // For an existing document the incoming object is written over the stored one,
                    // but its index, blob reference, content versions and thumbnail are taken from
                    // the stored copy so those local values survive the Modify.
                    document.Idx = savedDocument.Idx;

                    document.BlobIdx = savedDocument.BlobIdx;
                    document.ContentMajorVersion = savedDocument.ContentMajorVersion;
                    document.ContentMinorVersion = savedDocument.ContentMinorVersion;
                    document.Thumbnail = savedDocument.Thumbnail;

                    _documentRepository.Modify(document, false);
                }
                else
                {
                    _documentRepository.Insert(document);
                }

                foreach (TORVALIXDocumentLink documentLink in documentLinks.Where(x => x.DocumentId == document.SystemId))
                {
                    // The cast converts by underlying numeric value, so each value of this enum
                    // must equal the matching value of the base DocumentParentType.
                    _documentRepository.CreateLink((BaseDocumentParentType)documentParentType, documentLink.LinkedToId, document.SystemId);
                }
            }
        }

        public void FlushDocuments(GetOrderDataComposite getOrderDataComposite, DocumentParentType documentParentType)
        {
            // Only Documents and DocumentLinks are copied, and these are the only two properties
            // the core overload reads.
            var projectDataComposite = new ProjectDataComposite
                                       {
                                           Documents = getOrderDataComposite.Documents,
                                           DocumentLinks = getOrderDataComposite.DocumentLinks
                                       };

            FlushDocuments(projectDataComposite, documentParentType);
        }

        public void FlushDocuments(CommonDataComposite commonDataComposite, DocumentParentType documentParentType)
        {
            var projectDataComposite = new ProjectDataComposite
                                       {
                                           Documents = commonDataComposite.Documents,
                                           DocumentLinks = commonDataComposite.DocumentLinks
                                       };

            FlushDocuments(projectDataComposite, documentParentType);
        }

        /// <summary>
        /// A document survives if any of its links points to an entity in the set. Example: A is
        /// linked to E1 (in the set) and to X, B only to X, and C has no links. B and C are deleted
        /// with all their links, and A is kept.
        /// </summary>
        public void DeleteOrphans(HashSet<ProjectEntity> linkedToEntities)
        {
            List<Document> documentsToDelete = new List<Document>();
            List<DocumentLink> documentLinksToDelete = new List<DocumentLink>();

            List<DocumentLink> allDocumentLinks = _documentLinkRepository.FindAll().ToList();
            List<Document> allDocuments = _documentRepository.FindAll().ToList();

            // These are documents with at least one link to a listed entity, and they are
            // protected from deletion.
            HashSet<Guid?> allProjectComponentIds = allDocumentLinks.Where(x => linkedToEntities.Any(e => e.EntityId == x.ParentId)).Select(x => x.DocumentId).ToHashSet_();

            // These are documents with a link to a parent outside the set. They are only
            // candidates, because they may also appear in the protected set.
            HashSet<Guid?> potentialOrphanDocumentIds = allDocumentLinks.Where(x => linkedToEntities.All(e => e.EntityId != x.ParentId)).Select(x => x.DocumentId).ToHashSet_();

            // This adds documents that have no link at all, which would otherwise never be found
            // through the link list.
            potentialOrphanDocumentIds.UnionWith(allDocuments.Where(x => allDocumentLinks.All(y => y.DocumentId != x.SystemId)).Select(x => x.SystemId).ToHashSet_());

            foreach (Guid? potentialOrphanDocumentId in potentialOrphanDocumentIds)
            {
                if (!allProjectComponentIds.Contains(potentialOrphanDocumentId))
                {
                    documentLinksToDelete.AddRange(allDocumentLinks.Where(x => x.DocumentId == potentialOrphanDocumentId));

                    // A link can name a document that is not stored. Its links are still deleted,
                    // and the null lookup is skipped.
                    Document documentToDelete = allDocuments.FirstOrDefault(x => x.SystemId == potentialOrphanDocumentId);

                    if (documentToDelete != null)
                    {
                        documentsToDelete.Add(documentToDelete);
                    }
                }
            }

            _documentRepository.DeleteSet(documentsToDelete);
            _documentLinkRepository.DeleteSet(documentLinksToDelete);
        }

        public void DeleteDocumentsNotProjectDataComposite(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite, HashSet<ProjectEntity> linkedToEntities)
        {
            // This selects links from entities of the refreshed project whose documents no longer
            // appear in the incoming composite. The Any check matches an entity only when both its
            // ProjectId and EntityId fit.
            foreach (Guid? documentId in _documentLinkRepository.FindAll().Where(x => linkedToEntities.Any(e => e.ProjectId == projectIdRefresh && e.EntityId == x.ParentId)).Select(x => x.DocumentId).ToList().Where(x => projectDataComposite.Documents.All(y => y.SystemId != x)).ToList())
            {
                // Documents without a DocumentNo are skipped here. These are the ones Post still
                // has to send.
                if (_documentRepository.TryGetById(documentId, out Document document) && !document.DocumentNo.IsNullOrEmpty())
                {
                    string documentParentType = DocumentParentType.GetOrder.ToString();

                    // A document that is also linked to any GetOrder is kept whole. Otherwise all
                    // of its links are deleted first, and then the document itself.
                    if (!_documentLinkRepository.Exists(x => x.ParentType == documentParentType && x.DocumentId == documentId))
                    {
                        List<DocumentLink> documentLinks = _documentLinkRepository.FindSet(x => x.DocumentId == documentId).ToList();

                        _documentLinkRepository.DeleteSet(documentLinks);

                        _documentRepository.Delete(document);
                    }
                }
            }
        }

        public void DeleteDocumentsNotGetOrderDataComposite(Guid? projectIdRefresh, GetOrderDataComposite getOrderDataComposite, HashSet<ProjectEntity> linkedToEntities)
        {
            string documentParentType = DocumentParentType.GetOrder.ToString();

            // This is the same selection limited to GetOrder links. Here the document itself is
            // never deleted; only its GetOrder links are removed.
            foreach (Guid? documentId in _documentLinkRepository.FindSet(x => x.ParentType == documentParentType).Where(x => linkedToEntities.Any(e => e.ProjectId == projectIdRefresh && e.EntityId == x.ParentId)).Select(x => x.DocumentId).ToList().Where(x => getOrderDataComposite.Documents.All(y => y.SystemId != x)).ToList())
            {
                if (_documentRepository.TryGetById(documentId, out Document document) && !document.DocumentNo.IsNullOrEmpty())
                {

                    foreach (DocumentLink documentLink in _documentLinkRepository.FindSet(x => x.ParentType == documentParentType && x.DocumentId == documentId).ToList())
                    {
                        // RemoveLink goes through the document repository instead of deleting the
                        // DocumentLink row directly, matching how FlushDocuments creates links.
                        _documentRepository.RemoveLink((BaseDocumentParentType)DocumentParentType.GetOrder, documentLink.ParentId, documentLink.DocumentId);
                    }
                }
            }
        }

        public void DeleteDocumentsNotCommonDataComposite(CommonDataComposite commonDataComposite)
        {
            string documentParentType = DocumentParentType.ChecklistTemplateVersionLine.ToString();

            // Unlike the project and GetOrder variants, there is no project or entity filter.
            // Every ChecklistTemplateVersionLine link whose document is missing from the composite
            // is considered.
            foreach (Guid? documentId in _documentLinkRepository.FindSet(x => x.ParentType == documentParentType).Select(y => y.DocumentId).ToList().Where(x => commonDataComposite.Documents.All(y => y.SystemId != x)).ToList())
            {
                if (_documentRepository.TryGetById(documentId, out Document document) && !document.DocumentNo.IsNullOrEmpty())
                {

                    foreach (DocumentLink documentLink in _documentLinkRepository.FindSet(x => x.ParentType == documentParentType && x.DocumentId == documentId).ToList())
                    {
                        _documentRepository.RemoveLink((BaseDocumentParentType)DocumentParentType.ChecklistTemplateVersionLine, documentLink.ParentId, documentLink.DocumentId);
                    }
                }
            }
        }

        public void SetDocumentSourceFields(Document document, AppPageType appPageType, Guid? projectId)
        {
            //skip if this document is already uploaded, since source fields must not change afterwards

            if (!string.IsNullOrEmpty(document.DocumentNo))
            {
                return;
            }

            // If the page type has no mapping, DocumentType stays as it was, but the document is
            // still saved below.
            if (_appPageDocumentTypeRepository.TryGet(appPageType, out AppPageDocumentType appPageDocumentType))
            {
                document.DocumentType = appPageDocumentType.DocumentType;
            }

            _documentRepository.Modify(document, false);
        }

        public void Post(Project project)
        {
            // All documents without a DocumentNo are scanned, not only those of this project. The
            // project match is checked per document further down.
            foreach (Document document in _documentRepository.FindSet(x => x.DocumentNo == null || x.DocumentNo == string.Empty).ToList())
            {
                string documentParentType = DocumentParentType.GetOrder.ToString();

                // Documents linked to a GetOrder are skipped here and queued by Post(GetOrder)
                // instead, so neither overload queues them twice.
                if (!_documentLinkRepository.Exists(x => x.ParentType == documentParentType && x.DocumentId == document.SystemId))
                {
                    // The link helper is created on first use through Lazy, and the result is
                    // compared with the project's SystemId.
                    Guid? wrappingProjectId = _linkHelper.Value.TryGetProjectIdLinkedToDocument(document.SystemId);

                    if (wrappingProjectId == project.SystemId)
                    {
                        Post(wrappingProjectId, document);
                    }
                }
            }
        }

        public void Post(GetOrder getOrder)
        {
            // Only documents linked to this GetOrder that still lack a DocumentNo are queued,
            // under the GetOrder's ProjectId.
            foreach (Document document in _documentRepository.GetLinkedDocuments((BaseDocumentParentType)DocumentParentType.GetOrder, getOrder).Where(x => x.DocumentNo == null || x.DocumentNo == string.Empty).ToList())
            {
                Post(getOrder.ProjectId, document);
            }
        }

        private void Post(Guid? projectId, Document document)
        {
            // An already-queued document is not added again, so repeated Post calls do not
            // duplicate queue entries.
            if (_messageQueueChecker.IsQueued(document, null))
            {
                return;
            }

            // projectId must have a value here, because .Value throws InvalidOperationException on
            // null. The company comes from the configuration read at this moment.
            _normalPrioMessageQueue.AddToQueue(config.ResourceCompany, document, string.Empty, projectId.Value, "");
        }
    }
}
