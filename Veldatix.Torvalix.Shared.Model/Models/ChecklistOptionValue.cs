/*
 * One selectable option: a code and a description grouped under an option set code.
 */
namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ChecklistOptionValue
	{
		public string       OptionSetCode;
		public string                Code;
		public string         Description;
	}
}
