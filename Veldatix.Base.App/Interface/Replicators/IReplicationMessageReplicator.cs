/*
 * Turns a generic object, scoped by company name and correlation id, into a ReplicationMessage
 * asynchronously; the overloads differ only in taking the request type as a string or a
 * QueueCommand.
 */
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.Shared.ReplicationObject.ReplicationObjects;
using System;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Replicators
{
    public interface IReplicationMessageReplicator
    {
        Task<ReplicationMessage> ProcessAsync<T>(string companyName, T replicatorObject, string requestType, Guid correlationId);

        Task<ReplicationMessage> ProcessAsync<T>(string companyName, T replicatorObject, QueueCommand requestType, Guid correlationId);
    }
}
