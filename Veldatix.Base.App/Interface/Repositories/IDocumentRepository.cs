/*
 * Adds Document lookup by document number or through a DocumentLink to its repository. It also
 * creates and removes links between a document and a parent, each identified by a
 * DocumentParentType and an untyped key. A separate call removes the document under a condition
 * and returns a bool. The documents linked to one parent can be listed, given either the parent's
 * key or the ModelBase itself.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Interface.Repositories
{
    public interface IDocumentRepository : IRepository<Document>
    {
        Document Get(string documentNo);

        bool TryGet(string documentNo, out Document result);

        Document GetByDocumentLink(DocumentLink documentLink);

        void CreateLink(DocumentParentType parentType, object parentId, object documentId);
        
        void RemoveLink(DocumentParentType parentType, object parentId, object documentId);

        bool RemoveDocIfNoLinkExist(object documentId);

        IEnumerable<Document> GetLinkedDocuments(DocumentParentType parentType, object parentId);

        IEnumerable<Document> GetLinkedDocuments(DocumentParentType parentType, ModelBase entity);

    }
}
