/*
 * Posts a document for a company, either header only or together with its bytes and its links. The
 * links are given as parent identifiers or as base document links, and each call returns a
 * Document.
 */
using Veldatix.Base.App.Model.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Communicators
{
    public interface IDocumentCommunicator
    {
        /// <summary>
        /// The Obsolete attribute makes every call a compiler warning, and its message names the
        /// feature toggle that selects the replacement method.
        /// </summary>
        [Obsolete("use PostDocumentWithContentAndLinksAsync (using featureToggle IsDocumentAndContentEndpointAvailable)")]
        Task<Document> PostDocumentHeaderAsync(string companyName, Document document, IEnumerable<DocumentParentIdentifier> documentParentIdentifiers);

        Task<Document> PostDocumentWithContentAndLinksAsync(string companyName, Document document, IEnumerable<DocumentParentIdentifier> documentParentIdentifiers, byte[] contents);

        Task<Document> PostDocumentWithContentAndLinksAsync(string companyName, Document document, IEnumerable<BaseDocumentLink> baseDocumentLinks, byte[] contents);
    }
}
