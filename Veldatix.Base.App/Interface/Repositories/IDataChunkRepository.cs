/*
 * Adds lookup to the DataChunk repository by the pair of a Guid data id and an int sequence
 * number.
 */
using System;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Interface.Repositories
{
    public interface IDataChunkRepository : IRepository<DataChunk>
    {
        DataChunk Get(Guid dataId, int sequenceNo);

        bool TryGet(Guid dataId, int sequenceNo, out DataChunk result);
    }
}
