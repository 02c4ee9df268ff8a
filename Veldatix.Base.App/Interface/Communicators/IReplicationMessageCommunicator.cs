/*
 * Posts a replication message for a company with a correlation id, and asynchronously returns the
 * resulting ReplicationMessage.
 */
using Veldatix.Base.Shared.ReplicationObject.ReplicationObjects;
using System;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Communicators
{
    public interface IReplicationMessageCommunicator
    {
        Task<ReplicationMessage> PostRequestAsync(string companyName, ReplicationMessage data, Guid correlationId);
    }
}
