/*
 * Splits a document's blob, fetched through the blob extension chosen for the document, into
 * chunks of up to 100000 bytes. Each chunk carries a new GUID, the document's SystemId, a sequence
 * number from 0, its offset and its size. The method is a lazy iterator: nothing is read until
 * enumeration starts, and the blob is fetched again on every enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;

namespace Veldatix.Base.App.Service.Other
{
    public class DataChunkService : IDataChunkService
    {
        private readonly IBlobExtensionFactory _blobExtensionFactory;
        private readonly IDocumentRepository _documentRepository;

        public DataChunkService(IBlobExtensionFactory blobExtensionFactory,
                                IDocumentRepository documentRepository)
        {
            _blobExtensionFactory = blobExtensionFactory;
            _documentRepository = documentRepository;
        }

        public IEnumerable<DataChunk> SplitDocument(Document document)
        {
            var contents = getDocumentContents(document);
            const int size = 100000;
            // Example: 250000 bytes gives offsets 0, 100000 and 200000, sizes 100000, 100000 and
            // 50000, and sequence numbers 0 to 2; an empty blob yields no chunks.
            var length = contents.Length;
            var sequenceNo = 0;

            for (var offset = 0; offset < length; offset += size)
            {
                // Skip walks the array from the start for every chunk, and only the last chunk can
                // be shorter than size.
                var chunk = contents.Skip(offset).Take(size).ToArray();

                yield return new DataChunk
                {
                    Guid = Guid.NewGuid(),
                    DataId = document.SystemId.Value,
                    SequenceNo = sequenceNo++,
                    Offset = offset,
                    Size = chunk.Length,
                    Chunk = chunk
                };
            }
        }

        private byte[] getDocumentContents(Document document)
        {
            return _blobExtensionFactory.GetBlobExtension(document, _documentRepository)
                                        .GetBlob();
        }
    }
}
