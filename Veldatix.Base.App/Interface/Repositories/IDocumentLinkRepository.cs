/*
 * Adds DocumentLink lookups by parent type plus parent and document keys, and lists the links
 * under one parent given its key or the ModelBase itself. The single-link lookups take the parent
 * type as a string, while the parent queries take the DocumentParentType enum.
 */
using Veldatix.Base.App.Model.Models;
using System.Collections.Generic;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;

namespace Veldatix.Base.App.Interface.Repositories
{
    public interface IDocumentLinkRepository : IRepository<DocumentLink>
    {
        DocumentLink Get(string parentType, int? parentIdx, int? documentIdx);

        bool TryGet(string parentType, int? parentIdx, int? documentIdx, out DocumentLink result);

        IEnumerable<DocumentLink> GetFromParent(DocumentParentType parentType, object parentId);

        IEnumerable<DocumentLink> GetFromParent(DocumentParentType parentType, ModelBase parent) ;
        
        /// <summary>
        /// Unlike the earlier TryGet, the parent and document keys here are untyped objects rather
        /// than nullable ints.
        /// </summary>
        bool TryGet(string parentType, object parentId, object documentId, out DocumentLink result);
    }
}
