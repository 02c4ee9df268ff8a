/*
 * A unit of measure as a plain code and description pair.
 */
namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class UnitOfMeasure
	{
		public string       Code;
		public string Description;
	}
}
