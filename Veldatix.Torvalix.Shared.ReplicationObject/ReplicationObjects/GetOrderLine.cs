/*
 * Carries one get-order line with cost type, cost object, quantity, unit and price, tied to its
 * header by GetOrderId.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.Shared.ReplicationObject.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;
public class GetOrderLine
{
    public ModificationStatus ModificationStatus { get; set; }
    public DateTime LastModified { get; set; }
    public Guid? SystemId { get; set; }
    public Guid? ProjectId { get; set; }
    public Guid? GetOrderId { get; set; }
    /// <summary>
    /// Defaults to Labor, the zero member, when not set.
    /// </summary>
    public CostTypeType CostType { get; set; }
    public String CostObject { get; set; }
    public String Description { get; set; }
    public Decimal? Quantity { get; set; }
    public String UnitOfMeasure { get; set; }
    /// <summary>
    /// Nullable; no amount is derived from quantity and price here.
    /// </summary>
    public Decimal? Price { get; set; }
}
