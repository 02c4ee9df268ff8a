/*
 * Tells whether a replication message carries a non-error response type, throwing when no response
 * type is set.
 */
using System;

namespace Veldatix.Base.Shared.ReplicationObject.ReplicationObjects
{
    public static class ReplicationMessageExtensions
    {
        public const string ErrorResponseType = "ERROR";

        public static bool IsResponseOk(this ReplicationMessage replicationMessage)
        {
            if (string.IsNullOrEmpty(replicationMessage?.ResponseType))
            {
                throw new ArgumentNullException(nameof(replicationMessage));
            }

            // The comparison is ordinal and case-sensitive, so only exactly ERROR counts as
            // failure.
            return replicationMessage.ResponseType != ErrorResponseType;
        }
    }
}
