using System;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Base.Shared.ReplicationObject.ReplicationObjects
{
    /// <summary>
    /// What the backend answers for each record of a replication message it applied.
    /// </summary>
    public class ResponseData
    {
        public BackendTable Table { get; set; }

        public Guid? CorrelationId { get; set; }

        /// <summary>
        /// An object array, so a key with any number of parts, of any types, fits; each part must
        /// be cast.
        /// </summary>
        public object[] Key { get; set; }

        public DateTime LastModified { get; set; }

        public string Message { get; set; }
    }
}
