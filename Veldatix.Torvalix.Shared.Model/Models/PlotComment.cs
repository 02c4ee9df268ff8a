/*
 * One comment on a plot, with a nullable sequence number, a creation time, author fields and a
 * non-nullable correlation Guid.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class PlotComment
	{
		public Nullable<Guid>          PlotId;
		public Nullable<Int32>          SeqNo;
		public string                   Comment;
		public DateTime                 CreationDate;
		public string                   CreatedBy;
		public string                   CreatedByName;
		public Guid						CorrelationId;
	}
}
