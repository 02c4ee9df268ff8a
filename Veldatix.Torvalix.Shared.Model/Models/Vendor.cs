/*
 * A vendor as a plain number and name pair.
 */
namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class Vendor
	{
		public string            No;
		public string			Name;
	}
}
