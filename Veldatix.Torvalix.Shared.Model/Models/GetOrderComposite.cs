/*
 * Pairs one get order header with its list of line composites.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class GetOrderComposite
    {
		public GetOrder										GetOrder;
		public IList<GetOrderLineComposite>					GetOrderLines;
    }
}
