/*
 * Links a checklist copy identifier to a target given by a LinkedToType and a nullable Guid.
 */
using System;

using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ChecklistCopyLink
	{
		public Nullable<Guid>		SystemId;
		public Nullable<Guid>		ChecklistCopyId;
		public LinkedToType			LinkedToType;
		public Nullable<Guid>		LinkedToId;
	}
}
