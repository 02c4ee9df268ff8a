/*
 * Nests a delivery with its two buyer signature records, which match the two signature identifiers
 * on Delivery, plus its linked checklist copy and issue composites.
 */
using System.Collections.Generic;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class DeliveryComposite
    {
		public Delivery							Delivery;
		public TORVALIXSignature						BuyerSignature;
		public TORVALIXSignature						SecondBuyerSignature;
		public IList<ChecklistCopyLinkComposite>	ChecklistCopyLinks;
		public IList<IssueLinkComposite>			IssueLinks;
    }
}
