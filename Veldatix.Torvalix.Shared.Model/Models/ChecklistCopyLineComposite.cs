/*
 * Nests one checklist copy line with its dependency records, its linked issue composites and its
 * comments, so the line travels together with its related data.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ChecklistCopyLineComposite
	{
		public ChecklistCopyLine							    ChecklistCopyLine;
		public IList<ChecklistCopyLineDependency>				ChecklistCopyLineDependencies;
		public IList<IssueLinkComposite>						IssueLinks;
		public IList<ChecklistCopyLineComment>					Comments;
	}
}
