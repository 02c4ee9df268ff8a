/*
 * Wraps a single ApplicationLine and adds no other data or behaviour.
 */
namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ApplicationLineComposite
	{
		public ApplicationLine					ApplicationLine;
	}
}
