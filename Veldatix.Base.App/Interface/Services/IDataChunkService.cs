/*
 * Declares splitting one Document into an enumerable sequence of DataChunk records.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Interface.Services
{
    public interface IDataChunkService
    {
        IEnumerable<DataChunk> SplitDocument(Document document);
    }
}
