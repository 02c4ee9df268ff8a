/*
 * Wraps a single GetOrderLine and adds no further data.
 */
namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class GetOrderLineComposite
    {
		public GetOrderLine						GetOrderLine;
	}
}
