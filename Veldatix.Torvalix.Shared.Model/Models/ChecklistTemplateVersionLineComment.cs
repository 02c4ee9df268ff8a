/*
 * Attaches one comment string to a template version line through that line's nullable identifier.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ChecklistTemplateVersionLineComment
	{
		public Nullable<Guid>             ChecklistTemplateVersionLineId;
		public string                                      Comment;
	}
}
