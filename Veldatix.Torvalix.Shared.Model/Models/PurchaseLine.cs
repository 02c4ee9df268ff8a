/*
 * One purchase order line: the owning order and project Guids, a cost object, a description, a
 * unit, and nullable ordered and received quantities and amounts.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class PurchaseLine
	{
		public Nullable<Guid>  SystemId;
		public Nullable<Guid>  ProjectId;
		public Nullable<Guid>  PurchaseOrderId;
		public string			CostObject;
        public string           Description;
        public Nullable<decimal> Quantity;
        public Nullable<decimal> QuantityReceived;
        public Nullable<decimal> Amount;
        public Nullable<decimal> AmountReceived;
        public string       UnitOfMeasure;
	}
}
