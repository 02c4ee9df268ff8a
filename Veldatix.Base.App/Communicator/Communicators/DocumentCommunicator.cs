/*
 * Uploads a document's metadata, file contents and links to a company's document endpoints through
 * the write communicator. Every path checks the file name first, then posts. It then copies the
 * caller's SystemId onto the document the server returns, so the local identifier survives the
 * round trip. The obsolete header method reuses the documentsandcontents flow on the
 * documentheader route with an empty byte array.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Services;

namespace Veldatix.Base.App.Communicator.Communicators
{
    public class DocumentCommunicator : IDocumentCommunicator
    {
        /// <summary>
        /// Protected so derived communicators can issue their own requests with the same read and
        /// write channels.
        /// </summary>
        protected readonly IReadCommunicator ReadCommunicator;
        protected readonly IWriteCommunicator WriteCommunicator;

        public DocumentCommunicator(IReadCommunicator readCommunicator, IWriteCommunicator writeCommunicator)
        {
            this.ReadCommunicator = readCommunicator;
            this.WriteCommunicator = writeCommunicator;
        }

        [Obsolete("use PostDocumentWithContentAndLinksAsync (using featureToggle IsDocumentAndContentEndpointAvailable)")]
        public async Task<Document> PostDocumentHeaderAsync(string companyName, Document document, IEnumerable<DocumentParentIdentifier> documentParentIdentifiers)
        {
            var doc = await postDocumentWithContentAndLinksAsync($"api/v1/companies/{companyName.UrlSafe()}/documentheader",
                document,
                documentParentIdentifiers, Array.Empty<byte>());

            return doc;
        }

        public async Task<Document> PostDocumentWithContentAndLinksAsync(string companyName, Document document, IEnumerable<DocumentParentIdentifier> documentParentIdentifiers, byte[] contents)
        {
            var doc = await postDocumentWithContentAndLinksAsync($"api/v1/companies/{companyName.UrlSafe()}/documentsandcontents",
                document,
                documentParentIdentifiers, contents);

            return doc;
        }

        public async Task<Document> PostDocumentWithContentAndLinksAsync(string companyName, Document document, IEnumerable<BaseDocumentLink> baseDocumentLinks, byte[] contents)
        {
           // SystemId is captured before posting because the returned document is a different
           // object. Its SystemId is overwritten with this value after the call.
           var existingSystemId = document.SystemId;
           checkDocumentFileName(document);
           var doc = await WriteCommunicator.PostFileRequestAsync<Document>($"api/v1/companies/{companyName.UrlSafe()}/documentsandcontents",
               document,
               document.FileName, contents, baseDocumentLinks);

           doc.SystemId = existingSystemId;
           return doc;
        }

        /// <summary>
        /// Shared by the two DocumentParentIdentifier overloads; the BaseDocumentLink overload
        /// repeats the same steps inline with its link type.
        /// </summary>
        private async Task<Document> postDocumentWithContentAndLinksAsync(string url, Document document, IEnumerable<DocumentParentIdentifier> documentParentIdentifiers, byte[] contents)
        {
            var existingSystemId = document.SystemId;
            checkDocumentFileName(document);
            var doc = await WriteCommunicator.PostFileRequestAsync<Document>(url,
                document,
                document.FileName,
                contents, documentParentIdentifiers);

            doc.SystemId = existingSystemId;
            return doc;
        }

        /// <summary>
        /// Fails with ArgumentException before any request when FileName is null or empty, since
        /// the file name is sent as the upload's file name.
        /// </summary>
        private static void checkDocumentFileName(Document document)
        {
            if (string.IsNullOrEmpty(document.FileName)) throw new ArgumentException("Upload documents only allowed when having a filename");
        }
    }
}
