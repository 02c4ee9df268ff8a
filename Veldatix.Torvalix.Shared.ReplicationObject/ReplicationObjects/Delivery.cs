/*
 * Carries one delivery of a plot: planned date, final-delivery flag and ids for up to two buyer
 * signatures.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class Delivery
{
    public Guid? SystemId { get; set; }
    public Guid? ProjectId { get; set; }
    public Guid? PlotId { get; set; }
    public String No { get; set; }
    public String Description { get; set; }

    public DateTime PlannedDeliveryDate { get; set; }
    /// <summary>
    /// Nullable, so a delivery without a signature carries null; nothing here checks these ids
    /// against the signature objects in DeliveryComposite.
    /// </summary>
    public Guid? BuyerSignatureId { get; set; }
    public Guid? SecondBuyerSignatureId { get; set; }
    public Boolean FinalDelivery { get; set; }
    public ModificationStatus ModificationStatus { get; set; }
    public DateTime LastModified { get; set; }
}
