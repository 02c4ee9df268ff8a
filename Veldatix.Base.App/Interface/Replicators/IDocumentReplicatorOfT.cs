using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Models;
using System.Linq;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Replicators
{
    /// <summary>
    /// Contravariant in TParent like the document communicator; call PullDocuments before Persist
    /// so the pulled documents are saved.
    /// </summary>
    public interface IDocumentReplicator<in TParent> where TParent : ModelBase
    {
        /// <summary>
        /// Pull the documents that are available on the webservice and store those in the local repository (for the specified company name)
        /// </summary>
        /// <returns>A Task containing a boolean</returns>
        Task<bool> PullDocuments(string companyName, TParent parent);

        /// <summary>
        /// Push all local documents to the web service
        /// </summary>
        void PushDocuments(string companyName, TParent parent);

        /// <summary>
        /// Save the Documents that were pulled from the webservice to the local Repository
        /// </summary>
        void Persist();
    }
}
