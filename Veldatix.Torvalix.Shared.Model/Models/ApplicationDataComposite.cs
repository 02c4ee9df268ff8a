/*
 * Carries flat lists of applications, their lines, purchase orders, purchase lines and signatures,
 * which relate to each other only through the identifier fields of their items.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ApplicationDataComposite
	{
		public IList<Application>		Applications;
		public IList<ApplicationLine>	ApplicationLines;
		public IList<PurchaseOrder>		PurchaseOrders;
		public IList<PurchaseLine>		PurchaseLines;
		public IList<TORVALIXSignature>       Signatures;
	}
}
