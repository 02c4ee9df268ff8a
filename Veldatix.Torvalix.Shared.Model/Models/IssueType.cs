/*
 * An issue type code and description, with an associated checklist code string.
 */
namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class IssueType
	{
		public string			Code;
		public string			Description;
		public string			ChecklistCode;
	}
}
