/*
 * Top-level replication calls: pull common data, resetting the filter by default; pull app
 * features; list optional common-data items; and pull a download's content.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;

namespace Veldatix.Base.App.Interface.Replicators
{
    public interface IMainReplicator
    {
        Task PullCommonDataAsync(bool resetFilter = true);
        Task PullAppFeaturesAsync();
        IEnumerable<ICommonDataItem> GetOptionalCommonDataItems();
        Task PullContentAsync(IFileDownload download);
    }
}
