/*
 * Pairs a link identifier and an issue number with the nested issue.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class IssueLinkComposite
    {
        public Nullable<Guid>			SystemId;
		public string IssueNo;
		public IssueComposite IssueComposite;
	}
}
