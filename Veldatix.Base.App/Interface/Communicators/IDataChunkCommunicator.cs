/*
 * Posts one DataChunk model asynchronously, and the returned task has no result.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Interface.Communicators
{
    public interface IDataChunkCommunicator
    {
        Task PostAsync(DataChunk dataChunk);
    }
}
