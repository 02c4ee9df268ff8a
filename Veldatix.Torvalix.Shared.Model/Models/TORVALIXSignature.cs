/*
 * A signature string attached to a parent record through a nullable Guid.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class TORVALIXSignature
    {
        public Nullable<Guid>		ParentId;
        public string               Signature;
    }
}
