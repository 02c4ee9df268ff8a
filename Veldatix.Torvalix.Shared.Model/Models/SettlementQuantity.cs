/*
 * Defines a settlement quantity for a house model and a room, with a code, a description, a unit
 * code and a type code.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class SettlementQuantity
	{
		public Nullable<Guid>	SystemId;
		public Nullable<Guid>	ProjectId;
		public Nullable<Guid>	HouseModelId;
		public Nullable<Guid>	RoomId;
		public string			Code;
		public string			Description;
		public string			UnitOfMeasureCode;
		public string			TypeCode;
	}
}
