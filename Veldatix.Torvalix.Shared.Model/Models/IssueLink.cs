/*
 * Links an issue identifier to a target given by a LinkedToType and a nullable Guid.
 */
using System;

using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class IssueLink
	{
		public Nullable<Guid>		SystemId;
		public Nullable<Guid>		IssueId;
		public LinkedToType			LinkedToType;
		public Nullable<Guid>		LinkedToId;
	}
}
