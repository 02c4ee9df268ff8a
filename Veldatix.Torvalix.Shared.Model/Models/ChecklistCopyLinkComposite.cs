/*
 * Pairs a link identifier and a copy number with the full nested checklist copy composite.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class ChecklistCopyLinkComposite
    {
        public Nullable<Guid>		SystemId;
		public string ChecklistCopyNo;
		public ChecklistCopyComposite ChecklistCopyComposite;
	}
}
