/*
 * Groups a delivery with two optional buyer signatures and its checklist and issue links; every
 * member starts null.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class DeliveryComposite
{
    public Delivery Delivery { get; set; }

    public TORVALIXSignature BuyerSignature { get; set; }
    public TORVALIXSignature SecondBuyerSignature { get; set; }

    public IList<ChecklistCopyLinkComposite> ChecklistCopyLinks { get; set; }

    public IList<IssueLinkComposite> IssueLinks { get; set; }
}
