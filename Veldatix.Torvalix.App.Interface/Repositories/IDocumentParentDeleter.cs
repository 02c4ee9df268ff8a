/*
 * Declares deletion of documents linked to a parent, qualified by a DocumentParentType. The in
 * modifier makes TParent contravariant, so a deleter for a base type can serve derived parents.
 */
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public interface IDocumentParentDeleter<in TParent> where TParent : ModelBase
    {
        void DeleteLinkedDocuments(Model.Enums.DocumentParentType documentParentType, TParent parent);
    }
}
