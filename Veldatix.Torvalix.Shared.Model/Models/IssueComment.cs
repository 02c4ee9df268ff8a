/*
 * One comment on an issue, with a nullable sequence number, author fields, a creation time and a
 * correlation Guid.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class IssueComment
	{
		public Nullable<Guid>         IssueId;
		public Nullable<Int32>          SeqNo;
		public string                   Comment;
		public DateTime                 CreationDate;
		public string                   CreatedBy;
		public string                   CreatedByName;
		public Guid						CorrelationId;
	}
}
