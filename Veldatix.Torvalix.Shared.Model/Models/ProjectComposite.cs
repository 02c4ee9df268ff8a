/*
 * The top of the nested project tree: a project with its plot and element composites, plus its
 * linked checklist copies and issues.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ProjectComposite
    {
        public Project										Project;
		public IList<PlotComposite>							Plots;
		public IList<ElementComposite>						Elements;
		public IList<ChecklistCopyLinkComposite>			ChecklistCopyLinks;
		public IList<IssueLinkComposite>					IssueLinks;
    }
}
