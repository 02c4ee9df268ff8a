/*
 * Groups one element with the checklist copies and issues linked to it.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class ElementComposite
    {
        public Element Element;
		public IList<ChecklistCopyLinkComposite>	ChecklistCopyLinks;
		public IList<IssueLinkComposite>			IssueLinks;
	}
}
