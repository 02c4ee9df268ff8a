/*
 * Posts a ReplicationMessage for one company and returns the server's deserialized reply, relying
 * on the write communicator for URL resolution and error mapping.
 */
using System;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Base.Shared.ReplicationObject.ReplicationObjects;

namespace Veldatix.Base.App.Communicator
{
    public class ReplicationMessageCommunicator : IReplicationMessageCommunicator
    {
        private readonly IWriteCommunicator _writeCommunicator;

        public ReplicationMessageCommunicator(IWriteCommunicator writeCommunicator)
        {
            _writeCommunicator = writeCommunicator;
        }

        public async Task<ReplicationMessage> PostRequestAsync(string companyName, ReplicationMessage data, Guid correlationId)
        {
            const string urlFormat = "api/v1/companies/{0}/replicationmessage";
            // The path already starts with "api/v", so UrlBuilder adds only the proxy address; the
            // company name passes through UrlSafe before insertion.
            var url = string.Format(urlFormat, companyName.UrlSafe(nameof(companyName)));
            var result = await _writeCommunicator.PostRequestAsync(url, data, correlationId);
            return result;
        }
    }
}
