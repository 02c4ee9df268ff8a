/*
 * One comment on an extension line, keyed by OptionId rather than by the line's SystemId, with a
 * comment type, a sequence number, author fields and a correlation Guid.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class ExtensionLineComment
	{
		public Nullable<Guid>		    OptionId;
		public Nullable<Int32>          SeqNo;
		public ExtensionCommentType        Type;
		public string                   Comment;
		public DateTime                 CreationDate;
		public string                   CreatedBy;
		public string                   CreatedByName;
		public Guid						CorrelationId;
	}
}
