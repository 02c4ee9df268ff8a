/*
 * Template version replicator: common-data pull plus composite replication only.
 */
using Veldatix.Base.App.Interface.Replicators;

namespace Veldatix.Torvalix.App.Interface.Replicators
{
    public interface IChecklistTemplateVersionReplicator : ICommonDataPuller, ICommonDataCompositeReplicator
    {
    }
}
