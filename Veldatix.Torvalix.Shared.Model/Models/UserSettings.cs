/*
 * Per-user list filter settings for issues, checklists, plots, applications, get orders and
 * documents. Filters that can take several values are held as single strings, while level and
 * sorting choices are nullable enums, so an unset choice is null.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class UserSettings
	{
		public string								IssueFilterStatuses;
		public string								IssueFilterType;
		public string								IssueFilterResponsiblePerson;
		public Nullable<IssueFilterLevelType>		IssueFilterLevel;
		public Nullable<IssueFilterSortingType>		IssueFilterSorting;

		public string								ChecklistFilterStatuses;
		public Nullable<ChecklistFilterLevelType>	ChecklistFilterLevel;

		public string								PlotFilterMaintenanceAndRenovationPhases;
		public string								PlotFilterMaintenanceAndRenovationStatuses;

		public string								ApplicationFilterStatuses;

		public string								GetOrderFilterStatuses;

		public string								DocumentFilterDocumentTypes;
	}
}
