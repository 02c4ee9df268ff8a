/*
 * Posts a DataChunk to the datachunk endpoint through the write communicator. There is no handling
 * of its own, so whatever the write communicator throws reaches the caller.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;

namespace Veldatix.Base.App.Communicator.Communicators
{
    public class DataChunkCommunicator : IDataChunkCommunicator
    {
        private readonly IWriteCommunicator _writeCommunicator;

        public DataChunkCommunicator(IWriteCommunicator writeCommunicator)
        {
            _writeCommunicator = writeCommunicator;
        }

        public async Task PostAsync(DataChunk dataChunk)
        {
            await _writeCommunicator.PostRequestAsync("datachunk", dataChunk);
        }
    }
}
