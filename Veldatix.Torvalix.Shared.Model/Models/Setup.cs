/*
 * Three boolean switches, which CommonDataComposite carries as a list.
 */
namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class Setup
	{
		public bool				ShowSubGroupForExtensions;
		public bool				Deliveries;
		public bool				Applications;
	}
}
