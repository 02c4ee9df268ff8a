/*
 * Has the same two fields as TORVALIXSignature: a nullable parent Guid and a signature string.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ReplicationSignature
    {
        public Nullable<Guid>	ParentId;
        public string			Signature;
    }
}
