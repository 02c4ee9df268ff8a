/*
 * A cost object code and name, with its cost type enumeration value.
 */
namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class CostObject
	{
		public string           Code;
		public string           Name;
		public Enums.CostTypeType CostType;
	}
}
