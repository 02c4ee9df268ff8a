/*
 * A room code and description within a project and a house model.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class Room
	{
		public Nullable<Guid>	SystemId;
		public Nullable<Guid>	ProjectId;
		public Nullable<Guid>	HouseModelId;
		public string			Code;
		public string			Description;
	}
}
