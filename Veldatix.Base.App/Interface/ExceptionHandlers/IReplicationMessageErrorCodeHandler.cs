/*
 * An IErrorCodeHandler for replication messages that adds no members.
 */
using Veldatix.Base.Shared.ReplicationObject.ReplicationObjects;

namespace Veldatix.Base.App.Interface.ExceptionHandlers
{
    public interface IReplicationMessageErrorCodeHandler : IErrorCodeHandler<ReplicationMessage>
    {
    }
}
