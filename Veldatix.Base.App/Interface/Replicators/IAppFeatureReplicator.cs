/*
 * Common-data puller for app features that also reports whether the features changed.
 */
using Veldatix.Base.App.Interface.Other;

namespace Veldatix.Base.App.Interface.Replicators
{
    public interface IAppFeatureReplicator : ICommonDataPuller, ICommonDataItem
    {
        bool AreFeaturesChanged { get; }
    }
}
