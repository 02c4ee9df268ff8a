/*
 * Ties a checklist identifier to a target given by a LinkedToType and a nullable target Guid.
 */
using System;

using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ChecklistLink
	{
		public Nullable<Guid>		ChecklistId;
		public LinkedToType			LinkedToType;
		public Nullable<Guid>		LinkedToId;
	}
}
