/*
 * Groups an issue with its comments and its linked checklist copy composites.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class IssueComposite
	{
		public Issue Issue;
		public IList<IssueComment>					Comments;
		public IList<ChecklistCopyLinkComposite>	ChecklistCopyLinks;
	}
}
