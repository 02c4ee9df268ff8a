/*
 * Pulls common data, with an overload that can reset the filter, lists optional items and reports
 * whether common data was pulled.
 */
using Veldatix.Base.App.Interface.Other;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Replicators
{
    public interface ICommonDataReplicator : IDataPuller
    {
        Task PullAsync(bool resetFilter);
        IEnumerable<ICommonDataItem> GetOptionalCommonDataItems();
        bool IsCommonDataPulled();
    }
}
