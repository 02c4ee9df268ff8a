/*
 * An IReplicationMessageReplicator of the base app that adds no members.
 */
namespace Veldatix.Base.App.Interface.Replicators
{
    public interface IBaseAppReplicationMessageReplicator : IReplicationMessageReplicator
    {
    }
}
