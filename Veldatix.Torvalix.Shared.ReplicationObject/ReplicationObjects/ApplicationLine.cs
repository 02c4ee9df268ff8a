/*
 * Carries one application line: quantities and amounts, each with to-receive and received
 * counterparts, tied to its header by ApplicationId.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class ApplicationLine
{
    public Guid? SystemId { get; set; }
    public Guid? ProjectId { get; set; }
    public Guid? ApplicationId { get; set; }
    /// <summary>
    /// Non-nullable, so it reads 0 when not set.
    /// </summary>
    public Int32 PurchaseLineLineNo { get; set; }
    public String CostObject { get; set; }
    public String Description { get; set; }
    /// <summary>
    /// Nullable so an absent value stays distinct from zero; no relation among the quantity fields,
    /// or among the amount fields, is enforced here.
    /// </summary>
    public Decimal? Quantity { get; set; }
    public Decimal? QuantityToReceive { get; set; }
    public Decimal? QuantityReceived { get; set; }
    public Decimal? Amount { get; set; }
    public Decimal? AmountToReceive { get; set; }
    public Decimal? AmountReceived { get; set; }
    public String UnitOfMeasure { get; set; }
    public Boolean DirectReceipt { get; set; }
    public ModificationStatus ModificationStatus { get; set; }
    public DateTime LastModified { get; set; }
}
