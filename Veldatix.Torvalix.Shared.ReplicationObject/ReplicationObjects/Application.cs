/*
 * Carries an application's header fields as plain settable properties, linked to its project by
 * ProjectId and paired with its lines through ApplicationComposite.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.Shared.ReplicationObject.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class Application
{

    public Guid? SystemId { get; set; }
    public Guid? ProjectId { get; set; }
    public String No { get; set; }
    /// <summary>
    /// Defaults to Open, the zero member, when not set.
    /// </summary>
    public ApplicationStatusType Status { get; set; }
    public String VendorNo { get; set; }
    public String VendorName { get; set; }
    public String PurchaseOrderNo { get; set; }
    public Boolean AmountsOnly { get; set; }
    public Boolean ExtraReceiptsAllowed { get; set; }
    /// <summary>
    /// Non-nullable, so an unset value reads DateTime.MinValue rather than null.
    /// </summary>
    public DateTime CreatedOn { get; set; }
    public ModificationStatus ModificationStatus { get; set; }
    public DateTime LastModified { get; set; }
}
