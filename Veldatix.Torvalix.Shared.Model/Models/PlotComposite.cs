/*
 * Nests the data held under one plot: its signature, comments, delivery composites, linked
 * checklist copies and issues, and settlement and extension line composites.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class PlotComposite
    {
        public Plot Plot;
		public TORVALIXSignature Signature;
		public IList<PlotComment>						Comments;
		public IList<DeliveryComposite>					Deliveries;
		public IList<ChecklistCopyLinkComposite>		ChecklistCopyLinks;
		public IList<IssueLinkComposite>				IssueLinks;
		public IList<SettlementLineComposite>			SettlementLines;
		public IList<ExtensionLineComposite>			ExtensionLines;
	}
}
