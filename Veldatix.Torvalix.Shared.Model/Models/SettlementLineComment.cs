/*
 * One settlement line comment, keyed by BaseLineId rather than SystemId, with a sequence number,
 * author fields, a creation time and a correlation Guid.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class SettlementLineComment
	{
		public Nullable<Guid>		BaseLineId;
		public Nullable<Int32>		SeqNo;
		public string				Comment;
		public DateTime				CreationDate;
		public string				CreatedBy;
		public string				CreatedByName;
		public Guid					CorrelationId;
	}
}
