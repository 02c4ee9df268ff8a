/*
 * Gathers a plot with its signature, comments, deliveries, checklist and issue links, settlement
 * lines and extension lines; every member starts null, so a list never assigned arrives as null
 * rather than empty.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class PlotComposite
{
    public Plot Plot { get; set; }

    public TORVALIXSignature Signature { get; set; }

    public IList<PlotComment> Comments { get; set; }

    public IList<DeliveryComposite> Deliveries { get; set; }

    public IList<ChecklistCopyLinkComposite> ChecklistCopyLinks { get; set; }

    public IList<IssueLinkComposite> IssueLinks { get; set; }

    public IList<SettlementLineComposite> SettlementLines { get; set; }

    public IList<ExtensionLineComposite> ExtensionLines { get; set; }
}
