/*
 * Carries a get-order header with order date, status and vendor and purchase order references,
 * tied to a project by ProjectId.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.Shared.ReplicationObject.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;
public class GetOrder
{
    public ModificationStatus ModificationStatus { get; set; }
    public DateTime LastModified { get; set; }
    public Guid? SystemId { get; set; }
    public Guid? ProjectId { get; set; }
    public String No { get; set; }
    /// <summary>
    /// Non-nullable; an unset date reads DateTime.MinValue.
    /// </summary>
    public DateTime OrderDate { get; set; }
    /// <summary>
    /// Defaults to Open, the zero member; Posted is 4.
    /// </summary>
    public GetOrderStatusType Status { get; set; }
    public String VendorNo { get; set; }
    public String VendorName { get; set; }
    public String PurchaseOrderNo { get; set; }
}
