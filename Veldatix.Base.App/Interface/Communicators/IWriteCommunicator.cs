/*
 * Writes to relative URLs: it can delete, post a T and get a T back, or post a file by name as
 * bytes or as a stream. Typed file posts can carry document links or parent identifiers. Every
 * call takes an optional correlation id.
 */
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Communicators
{
    public interface IWriteCommunicator
    {
        Task DeleteRequestAsync(string relativeUrl, Guid correlationId = new Guid());

        Task<T> PostRequestAsync<T>(string relativeUrl, T data, Guid correlationId = new Guid());

        Task<T> PostFileRequestAsync<T>(string relativeUrl, T data, string fileName, byte[] bytes, Guid correlationId = new Guid());

        Task<T> PostFileRequestAsync<T>(string relativeUrl, T data, string fileName, byte[] bytes, 
            IEnumerable<BaseDocumentLink> documentLinks, Guid correlationId = new Guid());

        Task<T> PostFileRequestAsync<T>(string relativeUrl, T data, string fileName, byte[] bytes,
            IEnumerable<DocumentParentIdentifier> documentParentIdentifiers, Guid correlationId = new Guid());

        /// <summary>
        /// These two untyped overloads add optional upload progress and a flag, on by default, that
        /// adds a GUID to the file name.
        /// </summary>
        Task PostFileRequestAsync(string relativeUrl, string fileName, byte[] bytes, 
            IProgress<UploadDataProgress> progressReporter = null,
            bool addGuidToName = true, Guid correlationId = new Guid());

        Task PostFileRequestAsync(string relativeUrl, string fileName, Stream stream,
            IProgress<UploadDataProgress> progressReporter = null,
            bool addGuidToName = true, Guid correlationId = new Guid());
    }
}
