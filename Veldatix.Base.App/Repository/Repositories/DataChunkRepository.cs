/*
 * Looks up data chunks by their data id and sequence number through the shared repository base.
 */
using System;
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Repository.Repositories
{
    public class DataChunkRepository : RepositoryBase<DataChunk>, IDataChunkRepository
    {
        public DataChunkRepository(ISqliteStorage storage) : base(storage)
        {
        }

        public DataChunk Get(Guid dataId, int sequenceNo)
        {
            return Get(e => e.DataId == dataId && e.SequenceNo == sequenceNo);
        }

        /// <summary>
        /// Returns true with the first matching chunk, or false with a fresh empty DataChunk, so
        /// result is never null.
        /// </summary>
        public bool TryGet(Guid dataId, int sequenceNo, out DataChunk result)
        {
            result = FindSet(e => e.DataId == dataId && e.SequenceNo == sequenceNo).FirstOrDefault();
            if (result != null)
                return true;

            result = new DataChunk();
            return false;
        }
    }
}
