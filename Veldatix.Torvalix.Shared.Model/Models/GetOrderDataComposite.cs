/*
 * Flat lists of get orders, their lines, documents and document links, related to each other only
 * through their identifier fields.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class GetOrderDataComposite
	{
		public IList<GetOrder>							GetOrders;
		public IList<GetOrderLine>						GetOrderLines;
		public IList<Base.Shared.ReplicationObject.ReplicationObjects.Document>	Documents;
		public IList<TORVALIXDocumentLink>					DocumentLinks;
    }
}
