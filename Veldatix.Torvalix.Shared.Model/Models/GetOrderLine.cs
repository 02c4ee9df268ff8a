/*
 * One get order line: the owning order and project Guids, cost type and cost object, a
 * description, a nullable quantity and price, and a unit.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class GetOrderLine
    {
		public Nullable<Guid>	SystemId;
		public Nullable<Guid>	ProjectId;
		public Nullable<Guid>	GetOrderId;
		public CostTypeType		CostType;
		public string			CostObject;
		public string			Description;
		public Nullable<decimal> Quantity;
		public string			UnitOfMeasure;
		public Nullable<decimal> Price;
	}
}
