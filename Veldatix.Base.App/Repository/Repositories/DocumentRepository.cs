/*
 * Manages Document records and the links that tie them to parent records, using
 * IDocumentLinkRepository for the link rows and IBlobExtensionFactory for stored content. Deleting
 * a document first removes its blob, then its row. RemoveLink deletes one link and then deletes
 * the document only when no link to it remains, so a document lives as long as something refers to
 * it. CreateLink checks for an existing link before inserting, so calling it twice leaves one
 * link. Ids arrive as object and are dispatched on whether they are Guid or int. Other types raise
 * an ArgumentException naming the calling method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Repository.Repositories
{
    public class DocumentRepository : RepositoryBase<Document>, IDocumentRepository
    {
        #region || ---------------------- GETTERS ------------------------ ||

        public Document Get(string documentNo)
        {
            return Get(e => e.DocumentNo == documentNo);
        }

        /// <summary>
        /// On a miss it returns false and sets result to a new, empty Document instead of null.
        /// </summary>
        public bool TryGet(string documentNo, out Document result)
        {
            result = FindSet(e => e.DocumentNo == documentNo)
                .FirstOrDefault();
            if (result != null)
                return true;

            result = new Document();
            return false;
        }

        #endregion

        private readonly IBlobExtensionFactory _blobExtensionFactory;
        private readonly IDocumentLinkRepository _documentLinkRepository;

        public DocumentRepository(ISqliteStorage storage, IBlobExtensionFactory blobExtensionFactory,
            IDocumentLinkRepository documentLinkRepository) : base(storage)
        {
            _blobExtensionFactory = blobExtensionFactory;
            _documentLinkRepository = documentLinkRepository;
        }

        public Document GetByDocumentLink(DocumentLink documentLink)
        {
            // A link whose DocumentIdx is null is treated as Guid-keyed and resolved through
            // DocumentId.
            return !documentLink.DocumentIdx.HasValue
                ? GetById(documentLink.DocumentId)
                : GetById(documentLink.DocumentIdx);
        }

        public override void Delete(Document entity)
        {
            // The blob is removed before the row; if DeleteBlob throws, base.Delete is never
            // reached and the row stays.
            var blobExt = _blobExtensionFactory.GetBlobExtension(entity, this);
            blobExt.DeleteBlob();
            base.Delete(entity);
        }

        public override void DeleteSet(IEnumerable<Document> entityList)
        {
            // Goes through the overridden Delete one item at a time so every document's blob is
            // removed as well.
            foreach (var d in entityList)
                Delete(d);
        }

        /// <summary>
        /// Returns false when any link still names the document or when no document has that id. A
        /// null id passes the link check but then hits the default branch and throws.
        /// </summary>
        public bool RemoveDocIfNoLinkExist(object documentId)
        {
            if (hasDocumentLinks(documentId)) return false;

            Document doc;
            switch (documentId)
            {
                case Guid id:
                    if (!TryGetById(id, out doc)) return false;
                    break;
                case int i:
                    if (!TryGetById(i, out doc)) return false;
                    break;
                default:
                    throw getIdTypeNotAllowedException();
            }

            Delete(doc);
            return true;
        }

        public IEnumerable<Document> GetLinkedDocuments(DocumentParentType parentType, object parentId)
        {
            switch (parentId)
            {
                // A Guid parent reads each link's DocumentId and an int parent reads DocumentIdx.
                // Links whose document no longer exists are skipped rather than failing.
                case Guid _:
                {
                    var docLinks = _documentLinkRepository.GetFromParent(parentType, parentId);
                    var docList = new List<Document>();
                    foreach (var dl in docLinks)
                        if (TryGetById(dl.DocumentId, out var d))
                            docList.Add(d);

                    return docList;
                }
                case int _:
                {
                    var docLinks = _documentLinkRepository.GetFromParent(parentType, parentId);
                    var docList = new List<Document>();
                    foreach (var dl in docLinks)
                        if (TryGetById(dl.DocumentIdx, out var d))
                            docList.Add(d);

                    return docList;
                }
                case null:
                    // Unlike DocumentLinkRepository.GetFromParent, a null parent id yields an
                    // empty sequence here.
                    return Enumerable.Empty<Document>();
                default:
                    throw getIdTypeNotAllowedException();
            }
        }

        public IEnumerable<Document> GetLinkedDocuments(DocumentParentType parentType, ModelBase parent)
        {
            switch (parent)
            {
                case ISystemId isystemId:
                    return GetLinkedDocuments(parentType, isystemId.SystemId);
                default:
                    return GetLinkedDocuments(parentType, (object)parent.Idx);
            }
        }

        private bool hasDocumentLinks(object documentId)
        {
            switch (documentId)
            {
                case Guid guid:
                    return _documentLinkRepository.Exists(dl => dl.DocumentId == guid);
                case int i:
                    return _documentLinkRepository.Exists(dl => dl.DocumentIdx == i);
                case null:
                    return false;
                default:
                    throw getIdTypeNotAllowedException();
            }
        }

        /// <summary>
        /// Does nothing when the link is absent; TryGet needs parentId and documentId to be the
        /// same key type.
        /// </summary>
        private void removeLink(DocumentParentType parentType, object parentId, object documentId)
        {
            if (_documentLinkRepository.TryGet(parentType.ToString(), parentId, documentId, out var docLink))
                _documentLinkRepository.Delete(docLink);
        }

        public void RemoveLink(DocumentParentType parentType, object parentId, object documentId)
        {
            removeLink(parentType, parentId, documentId);
            // Runs even when no link was removed, so an unlinked document with this id is still
            // deleted.
            RemoveDocIfNoLinkExist(documentId);
        }

        public void CreateLink(DocumentParentType parentType, object parentId, object documentId)
        {
            // Makes the call idempotent: an existing link with the same parent type and keys stops
            // the insert.
            if (_documentLinkRepository.TryGet(parentType.ToString(), parentId, documentId, out _)) return;

            // Only the key pair matching each id's type is filled; the other side gets Guid.Empty
            // or null. For example, CreateLink(t, 5, 12) stores ParentIdx 5 and DocumentIdx 12,
            // with ParentId and DocumentId set to Guid.Empty.
            _documentLinkRepository.Insert(new DocumentLink
            {
                ParentType = parentType.ToString(),
                ParentId = parentId is Guid guid ? guid : Guid.Empty,
                ParentIdx = parentId is int i ? i : (int?)null,
                DocumentId = documentId is Guid guid2 ? guid2 : Guid.Empty,
                DocumentIdx = documentId is int i2 ? i2 : (int?)null,
            });
        }
        
        /// <summary>
        /// CallerMemberName fills in the calling method's name, e.g. "RemoveDocIfNoLinkExist only
        /// allows …". When hasDocumentLinks throws, the name shown is hasDocumentLinks.
        /// </summary>
        private static Exception getIdTypeNotAllowedException([CallerMemberName] string caller = null)
        {
            return new ArgumentException(caller + " only allows Guid?s and int?s as parameters");
        }
    }
}
