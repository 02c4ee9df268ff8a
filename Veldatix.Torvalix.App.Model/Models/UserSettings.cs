/*
 * Keeps a user's list filters as comma separated strings and converts them to typed lists. Setters
 * pass ints, ids or strings to Join; getters split the stored text and parse each part as an enum
 * value or Guid. Empty lists are stored as null and null text reads back as an empty list, so a
 * cleared filter and an unset one look alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Model.Models
{
  /// <summary>The user's filters. A multiple choice is kept as a comma separated list; none kept means no filter.</summary>
  public class UserSettings : GeneratedUserSettings
  {
      private const char Separator = ',';

      public UserSettings()
      {
          // New settings sort issues by solution deadline, the value DefaultIssueFilter also
          // restores.
          IssueFilterSorting = IssueFilterSortingType.SolutionDeadline;
      }

      public List<IssueStatusType> GetIssueFilterStatuses() => parseEnums<IssueStatusType>(IssueFilterStatuses);

      /// <summary>
      /// Statuses arrive as their int values, e.g. [1, 3] is stored as "1,3".
      /// </summary>
      public void SetIssueFilterStatuses(List<int> statuses) => IssueFilterStatuses = Join(statuses);

      public void DefaultIssueFilter()
      {
          IssueFilterStatuses = null;
          IssueFilterType = null;
          IssueFilterResponsiblePerson = null;
          IssueFilterLevel = null;
          IssueFilterSorting = IssueFilterSortingType.SolutionDeadline;
      }

      public List<ChecklistCopyStatusType> GetChecklistCopyFilterStatuses() => parseEnums<ChecklistCopyStatusType>(ChecklistFilterStatuses);

      public void SetChecklistCopyFilterStatuses(List<int> statuses) => ChecklistFilterStatuses = Join(statuses);

      public void DefaultChecklistCopyFilter()
      {
          ChecklistFilterStatuses = null;
          ChecklistFilterLevel = null;
      }

      public List<MaintenanceAndRenovationPhaseType> GetPlotFilterMaintenanceAndRenovationPhases() =>
          parseEnums<MaintenanceAndRenovationPhaseType>(PlotFilterMaintenanceAndRenovationPhases);

      public void SetPlotFilterMaintenanceAndRenovationPhases(List<int> phases) => PlotFilterMaintenanceAndRenovationPhases = Join(phases);

      public List<MaintenanceAndRenovationStatusType> GetPlotFilterMaintenanceAndRenovationStatuses() =>
          parseEnums<MaintenanceAndRenovationStatusType>(PlotFilterMaintenanceAndRenovationStatuses);

      public void SetPlotFilterMaintenanceAndRenovationStatuses(List<int> statuses) => PlotFilterMaintenanceAndRenovationStatuses = Join(statuses);

      public void DefaultPlotFilter()
      {
          PlotFilterMaintenanceAndRenovationPhases = null;
          PlotFilterMaintenanceAndRenovationStatuses = null;
      }

      public List<ApplicationStatusType> GetApplicationFilterStatuses() => parseEnums<ApplicationStatusType>(ApplicationFilterStatuses);

      public void SetApplicationFilterStatuses(List<int> statuses) => ApplicationFilterStatuses = Join(statuses);

      public void DefaultApplicationFilter() => ApplicationFilterStatuses = null;

      public List<GetOrderStatusType> GetGetOrderFilterStatuses() => parseEnums<GetOrderStatusType>(GetOrderFilterStatuses);

      public void SetGetOrderFilterStatuses(List<int> statuses) => GetOrderFilterStatuses = Join(statuses);

      public void DefaultGetOrderFilter() => GetOrderFilterStatuses = null;

      public IEnumerable<string> GetDocumentFilterDocumentTypes() => split(DocumentFilterDocumentTypes);

      public void SetDocumentFilterDocumentTypes(List<string> documentTypes) => DocumentFilterDocumentTypes = Join(documentTypes);

      public void DefaultDocumentFilter() => DocumentFilterDocumentTypes = null;

      /// <summary>
      /// Null or empty input gives null, not ""; otherwise the ToString of each value is joined,
      /// e.g. [2, 5] becomes "2,5". It is internal so Project stores its plot filters in the same
      /// format.
      /// </summary>
      internal static string Join<T>(IEnumerable<T> values) => values == null || !values.Any() ? null : string.Join(Separator, values);

      /// <summary>
      /// Each part must be Guid text or Guid.Parse throws a FormatException.
      /// </summary>
      internal static List<Guid?> ParseGuids(string value) => split(value).Select(x => (Guid?)Guid.Parse(x)).ToList();

      /// <summary>
      /// int.Parse throws on non-numeric parts; Enum.ToObject takes any int, so "99" yields
      /// (TEnum)99 even without a named member.
      /// </summary>
      private static List<TEnum> parseEnums<TEnum>(string value) where TEnum : struct, Enum =>
          split(value).Select(x => (TEnum)Enum.ToObject(typeof(TEnum), int.Parse(x))).ToList();

      /// <summary>
      /// RemoveEmptyEntries drops blank parts, so "1,,3" gives ["1", "3"] and "," gives none.
      /// </summary>
      private static IEnumerable<string> split(string value) =>
          string.IsNullOrEmpty(value) ? Enumerable.Empty<string>() : value.Split(Separator, StringSplitOptions.RemoveEmptyEntries);
  }
}
