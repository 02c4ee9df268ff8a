/*
 * A plain record of one checklist copy: its identifiers, the checklist and template code plus
 * version it refers to, a status, finishing details and signer fields.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ChecklistCopy
	{
		public Nullable<Guid>                SystemId;
		public Nullable<Guid>					ProjectId;
		public string                              No;
		public string                   ChecklistCode;
		public string           ChecklistTemplateCode;
		public int              ChecklistTemplateVersion;
		public string							Description;
		/// <summary>
		/// Date is a non-nullable DateTime, so an unset value is the type's default rather than
		/// null.
		/// </summary>
		public DateTime								Date;
		public ChecklistCopyStatusType				Status;
		public Nullable<DateTime>				FinishedOn;
		public string							FinishedBy;
		public bool						SignatureMandatory;
		public string                             Signer;
		public string                       EmailSigner;
	}
}
