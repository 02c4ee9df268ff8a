/*
 * A plain issue record: number, descriptions and solution text, status, issue type and responsible
 * person strings, creator fields, and non-nullable deadline and creation dates.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class Issue
	{
		public Nullable<Guid>	SystemId;
		public Nullable<Guid>	ProjectId;
		public string		No;
		public string			Description;
		public IssueStatusType	Status;
		public DateTime			SolutionDeadline;
		public string			IssueType;
		public string			ResponsiblePerson;
		public DateTime			CreatedOn;
		public string			CreatedBy;
		public string			CreatedByName;
		public string			DetailedDescription;
		public string			Solution;
	}
}
