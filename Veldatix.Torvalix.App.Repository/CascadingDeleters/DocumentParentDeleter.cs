/*
 * Unlinks every document attached to one parent, as part of deleting that parent in cascade. The
 * parent's key is chosen once, and then each linked document's link is removed through the
 * document repository.
 */
using System.Linq;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Enums;

namespace Veldatix.Torvalix.App.Repository.CascadingDeleters
{
    /// <summary>
    /// Removes the links of a parent to its documents, and each document that is then linked to nothing.
    /// </summary>
    public class DocumentParentDeleter<TParent> : IDocumentParentDeleter<TParent> where TParent : ModelBase
    {
        private readonly ITorvalixDocumentRepository _documentRepository;

        public DocumentParentDeleter(ITorvalixDocumentRepository documentRepository)
        {
            _documentRepository = documentRepository;
        }

        public void DeleteLinkedDocuments(DocumentParentType documentParentType, TParent parent)
        {
            // Parents that implement ISystemId are keyed by SystemId, and all others by Idx. The
            // key is boxed as object so that either type can be passed to RemoveLink.
            object parentId = parent is ISystemId systemId ? (object)systemId.SystemId : parent.Idx;
            // ToList copies the linked documents first, so removing links does not change the
            // sequence being walked.
            foreach (var document in _documentRepository.GetLinkedDocuments(documentParentType, parent).ToList())
            {
                _documentRepository.RemoveLink(documentParentType, parentId, document.SystemId);
            }
        }
    }
}
