/*
 * Lists and posts documents linked to a parent model. The interface is contravariant in the parent
 * type, so a communicator for ModelBase can serve any derived parent.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Interface.Communicators
{
    public interface IDocumentCommunicator<in TParent> where TParent : ModelBase
    {
        Task<IEnumerable<Document>> PullDocumentsAsync(string companyName, TParent parent);

        Task<Document> PostDocumentAsync(TParent linkedEntity, Document document, byte[] documentContents);
    }
}
