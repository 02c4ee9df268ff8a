/*
 * The header of a get order: identifiers, number, order date, status, vendor fields and a purchase
 * order number string.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class GetOrder
	{
		public Nullable<Guid>		SystemId;
		public Nullable<Guid>		ProjectId;
		public string				No;
		public DateTime				OrderDate;
		public GetOrderStatusType	Status;
		public string				VendorNo;
		public string				VendorName;
		public string				PurchaseOrderNo;
	}
}
