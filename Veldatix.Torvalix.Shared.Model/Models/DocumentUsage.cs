/*
 * Extends the base DocumentUsage replication object by adding a nullable project identifier.
 */
using System;

using Veldatix.Base.Shared.Model.Models;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class DocumentUsage : Veldatix.Base.Shared.ReplicationObject.ReplicationObjects.DocumentUsage
    {
		public Nullable<Guid>  ProjectId;
	}
}
