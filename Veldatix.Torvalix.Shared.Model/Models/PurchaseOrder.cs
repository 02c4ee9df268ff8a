/*
 * A purchase order header with a number, vendor fields and an amounts-only flag.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class PurchaseOrder
	{
		public Nullable<Guid>	SystemId;
		public Nullable<Guid>	ProjectId;
        public string			No;
		public string			VendorNo;
		public string			VendorName;
		public bool				AmountsOnly;
	}
}
