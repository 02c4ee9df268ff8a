/*
 * A plain application header record: nullable identifiers, vendor and purchase order strings, a
 * status, two flags and a creation time.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class Application
	{
		public Nullable<Guid> SystemId;
		public Nullable<Guid> ProjectId;
		public string     No;
		public ApplicationStatusType Status;
		public string VendorNo;
		public string VendorName;
		public string PurchaseOrderNo;
		public bool AmountsOnly;
		public bool	ExtraReceiptsAllowed;
		public DateTime CreatedOn;
	}
}
