/*
 * Posts one stored data chunk, found by the queue item's RelatedEntityIdx, through the data-chunk
 * communicator and then deletes it from the local repository. A chunk that is no longer stored is
 * skipped, and Send still returns true.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Replicator.DataSenders;
using Prism.Services;

namespace Veldatix.Torvalix.App.Replicator.DataSenders
{
    public class DataChunkSender : DataSenderBase<DataChunk>
    {
        private readonly IDataChunkRepository _dataChunkRepository;
        private readonly IDataChunkCommunicator _dataChunkCommunicator;

        public DataChunkSender(IDataChunkRepository dataChunkRepository, IDataChunkCommunicator dataChunkCommunicator, IPageDialogService pageDialogService, IDeviceService deviceService, IReplicationMessageErrorCodeHandler replicationMessageErrorCodeHandler) : base(pageDialogService, deviceService, replicationMessageErrorCodeHandler)
        {
            _dataChunkRepository = dataChunkRepository;
            _dataChunkCommunicator = dataChunkCommunicator;
        }

        public override async Task<bool> Send(IQueueItem item)
        {
            if (_dataChunkRepository.TryGetByIdx(item.RelatedEntityIdx, out var dataChunk))
            {
                await _dataChunkCommunicator.PostAsync(dataChunk);
                // Deletion happens only after the awaited post finishes, so if PostAsync throws,
                // the chunk stays in the repository.
                _dataChunkRepository.Delete(dataChunk);
            }
            return true;
        }
    }
}
