/*
 * Links a document identifier to a target given by a LinkedToType and a nullable Guid.
 */
using System;

using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class TORVALIXDocumentLink
	{
		public Nullable<Guid>       DocumentId;
		public LinkedToType      LinkedToType;
		public Nullable<Guid>		LinkedToId;
	}
}
