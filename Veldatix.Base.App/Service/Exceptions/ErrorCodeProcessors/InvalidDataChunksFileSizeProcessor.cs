/*
 * Recovers a failed document transfer by splitting the queue item's document into data chunks
 * again and queueing only the chunks the error body does not list. If chunks already exist for the
 * document's SystemId it changes nothing. New chunk queue items are numbered from the
 * transaction's last sequence number, then the failing item and the end-of-transaction item are
 * moved behind them so they come after the chunks. Both return points report true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Constants;
using Newtonsoft.Json;

namespace Veldatix.Base.App.Service.Exceptions.ErrorCodeProcessors
{
    public class InvalidDataChunksFileSizeProcessor : IQueueItemErrorCodeProcessor
    {
        private readonly IDocumentLinkRepository _documentLinkRepository;
        private readonly IDocumentRepository _documentRepository;
        private readonly IDataChunkRepository _dataChunkRepository;
        private readonly IQueueItemRepository _queueItemRepository;
        private readonly IDataChunkService _dataChunkService;

        public InvalidDataChunksFileSizeProcessor(
            IDocumentLinkRepository documentLinkRepository,
            IDocumentRepository documentRepository,
            IDataChunkRepository dataChunkRepository,
            IQueueItemRepository queueItemRepository,
            IDataChunkService dataChunkService)
        {
            _documentLinkRepository = documentLinkRepository;
            _documentRepository = documentRepository;
            _dataChunkRepository = dataChunkRepository;
            _queueItemRepository = queueItemRepository;
            _dataChunkService = dataChunkService;
        }


        /// <summary>
        /// Exact, case-sensitive comparison with the InvalidDataChunksFileSize constant.
        /// </summary>
        public bool IsMatch(string errorCode)
        {
            return string.Equals(ErrorCodes.InvalidDataChunksFileSize, errorCode);
        }

        public bool Process(IQueueItem queueItem, ErrorCodeException exception)
        {
            var document = _documentRepository.GetByIdx(queueItem.RelatedEntityIdx);
            var dataId = document.SystemId.Value;
            var existingDataChunks = _dataChunkRepository.FindSet(x => x.DataId == dataId).ToList();
            // Any existing chunk ends processing here with true and no changes to chunks or queue
            // items.
            if (existingDataChunks.Any())
            {
                return true;
            }
            var queueItems = _queueItemRepository.FindSet(x => x.TransactionId == queueItem.TransactionId).OrderBy(x => x.SequenceNo).ToList();

            var dataChunks = _dataChunkService.SplitDocument(document);
            var lastItem = queueItems.LastOrDefault();
            var sequenceNumber = lastItem?.SequenceNo ?? 0;
            var addedDataChunks = new List<QueueItem>();
            // Body is read as a JSON array of chunk SequenceNo values, e.g. "[0,2]", and chunks
            // with those numbers are skipped.
            var dataChunkIndicesWithMatchingFileSize =
                JsonConvert.DeserializeObject<List<int>>(exception.Body);
            foreach (var dataChunk in dataChunks)
            {
                if (dataChunkIndicesWithMatchingFileSize.Contains(dataChunk.SequenceNo))
                {
                    continue;
                }

                // The insert must set dataChunk.Idx, since it is read right after as the queue
                // item's RelatedEntityIdx.
                _dataChunkRepository.Insert(dataChunk, InsertOptions.UpdateIdx);

                var dataChunkQueue = new QueueItem
                {
                    RelatedEntityIdx = dataChunk.Idx.Value,
                    LastModified = dataChunk.LastModified,
                    TransactionId = queueItem.TransactionId,
                    IsTransactionPart = true,
                    RelatedEntityName = dataChunk.GetType().Name,
                    CompanyName = queueItem.CompanyName,
                    Command = BaseQueueCommands.SendDataChunk.ToString(),
                    PrimaryKey = dataChunk.GetSerializedPublicKey(),
                    Guid = Guid.NewGuid().ToString(),
                    SequenceNo = sequenceNumber++
                };
                addedDataChunks.Add(dataChunkQueue);
            }

            // Example: last SequenceNo 5 and three chunks queued give them 5, 6 and 7, leaving
            // sequenceNumber at 8 for the failing item.
            queueItem.SequenceNo = sequenceNumber;
            var queueItemChanges = new Dictionary<int, Dictionary<string, object>>
            {
                [queueItem.Idx.Value] = new Dictionary<string, object>
                {
                    {"SequenceNo", queueItem.SequenceNo},
                }
            };
            var eotQueueItem = lastItem.IsEot() ? lastItem : queueItems.Find(x => x.IsEot());
            // The end-of-transaction item, unless it is the failing item itself, goes one further,
            // to 9 in the example above; the last item is checked first before the whole list is
            // searched.
            if (eotQueueItem != null && eotQueueItem.Idx != queueItem.Idx)
            {
                sequenceNumber++;
                queueItemChanges[eotQueueItem.Idx.Value] = new Dictionary<string, object>
                {
                    {"SequenceNo", sequenceNumber},
                };
            }

            // Sequence changes are written as one batch keyed by Idx, then all new chunk queue
            // items are inserted together.
            _queueItemRepository.ModifySet(queueItemChanges);

            _queueItemRepository.InsertSet(addedDataChunks);

            return true;
        }
    }
}
