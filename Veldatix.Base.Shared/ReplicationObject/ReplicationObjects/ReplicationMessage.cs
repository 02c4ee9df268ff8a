/*
 * Envelope for a replication request or response, with sender, send time, version numbers,
 * payloads and a correlation identifier.
 */
using System;

namespace Veldatix.Base.Shared.ReplicationObject.ReplicationObjects
{
    public class ReplicationMessage
    {
        public string RequestType { get; set; }

        public string ResponseType { get; set; }

        public string App { get; set; }
        public string SentBy { get; set; }
        public int ReplicationMessageVersion { get; set; } = 1;
        public DateTime SentAt { get; set; }

        /// <summary>
        /// The request payload is typed object, while the response payload is a string.
        /// </summary>
        public object RequestDataJSON { get; set; }
        public string ResponseDataJSON { get; set; }

        public int ReplicationModelVersion { get; set; }

        public Guid CorrelationId { get; set; }
    }
}
