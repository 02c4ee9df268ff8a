#region Logic section
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;
using Microsoft.Extensions.DependencyInjection;
using Prism.Events;
using Xamarin.Forms;
#endregion Logic section
namespace Veldatix.Torvalix.App.Model.Models
{
    /// <summary>
    /// Used to generate subtypes of UserSettings. Can also be used as
    /// UserSettings itself if wanted.
    /// </summary>
    public abstract class GeneratedUserSettings
        : ModelBase
    {
        /// <summary>
        /// Used to generate subtypes of UserSettings. Can also be used as
        /// UserSettings itself if wanted.
        /// </summary>
        protected GeneratedUserSettings() { }
        #region Generated fields
        /// <summary>
        /// The filter values are kept as plain strings. Any list of several statuses or types has
        /// to be packed into one string, as Project does with UserSettings.Join and
        /// UserSettings.ParseGuids for its plot filters.
        /// </summary>
        private string _issueFilterStatuses;
        private string _issueFilterType;
        private string _issueFilterResponsiblePerson;
        /// <summary>
        /// The level and sorting filters are nullable enums. Null is a state of its own, and null
        /// against any member counts as a change.
        /// </summary>
        private IssueFilterLevelType? _issueFilterLevel;
        private IssueFilterSortingType? _issueFilterSorting;
        private string _checklistFilterStatuses;
        private ChecklistFilterLevelType? _checklistFilterLevel;
        private string _plotFilterMaintenanceAndRenovationPhases;
        private string _plotFilterMaintenanceAndRenovationStatuses;
        private string _applicationFilterStatuses;
        /// <summary>
        /// This is a property holding the status filter for get orders, not a method. The Get
        /// belongs to the type name GetOrder.
        /// </summary>
        private string _getOrderFilterStatuses;
        private string _documentFilterDocumentTypes;
        #endregion Generated fields

        #region Generated properties
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string IssueFilterStatuses
        {
            get => _issueFilterStatuses;
            set => SetProperty(ref _issueFilterStatuses, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string IssueFilterType
        {
            get => _issueFilterType;
            set => SetProperty(ref _issueFilterType, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string IssueFilterResponsiblePerson
        {
            get => _issueFilterResponsiblePerson;
            set => SetProperty(ref _issueFilterResponsiblePerson, value);
        }
        /// <summary>Corresponding property in data type is of type IssueFilterLevelType</summary>
        public IssueFilterLevelType? IssueFilterLevel
        {
            get => _issueFilterLevel;
            set => SetProperty(ref _issueFilterLevel, value);
        }
        /// <summary>Corresponding property in data type is of type IssueFilterSortingType</summary>
        public IssueFilterSortingType? IssueFilterSorting
        {
            get => _issueFilterSorting;
            set => SetProperty(ref _issueFilterSorting, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string ChecklistFilterStatuses
        {
            get => _checklistFilterStatuses;
            set => SetProperty(ref _checklistFilterStatuses, value);
        }
        /// <summary>Corresponding property in data type is of type ChecklistFilterLevelType</summary>
        public ChecklistFilterLevelType? ChecklistFilterLevel
        {
            get => _checklistFilterLevel;
            set => SetProperty(ref _checklistFilterLevel, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string PlotFilterMaintenanceAndRenovationPhases
        {
            get => _plotFilterMaintenanceAndRenovationPhases;
            set => SetProperty(ref _plotFilterMaintenanceAndRenovationPhases, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string PlotFilterMaintenanceAndRenovationStatuses
        {
            get => _plotFilterMaintenanceAndRenovationStatuses;
            set => SetProperty(ref _plotFilterMaintenanceAndRenovationStatuses, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string ApplicationFilterStatuses
        {
            get => _applicationFilterStatuses;
            set => SetProperty(ref _applicationFilterStatuses, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string GetOrderFilterStatuses
        {
            get => _getOrderFilterStatuses;
            set => SetProperty(ref _getOrderFilterStatuses, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string DocumentFilterDocumentTypes
        {
            get => _documentFilterDocumentTypes;
            set => SetProperty(ref _documentFilterDocumentTypes, value);
        }
        #endregion Generated properties

        /// <summary>
        /// Every filter is compared by value, and strings are compared ordinally and
        /// case-sensitively. The same statuses packed in another order or with other spacing
        /// therefore count as a change, and null differs from "". The first differing filter
        /// returns true, and OtherwiseBecameDirty runs only when all twelve match. A new filter
        /// field needs its own line here.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            GeneratedUserSettings other = CastOrThrow<GeneratedUserSettings>(original);
            if (IssueFilterStatuses != other.IssueFilterStatuses) return true;
            if (IssueFilterType != other.IssueFilterType) return true;
            if (IssueFilterResponsiblePerson != other.IssueFilterResponsiblePerson) return true;
            if (IssueFilterLevel != other.IssueFilterLevel) return true;
            if (IssueFilterSorting != other.IssueFilterSorting) return true;
            if (ChecklistFilterStatuses != other.ChecklistFilterStatuses) return true;
            if (ChecklistFilterLevel != other.ChecklistFilterLevel) return true;
            if (PlotFilterMaintenanceAndRenovationPhases != other.PlotFilterMaintenanceAndRenovationPhases) return true;
            if (PlotFilterMaintenanceAndRenovationStatuses != other.PlotFilterMaintenanceAndRenovationStatuses) return true;
            if (ApplicationFilterStatuses != other.ApplicationFilterStatuses) return true;
            if (GetOrderFilterStatuses != other.GetOrderFilterStatuses) return true;
            if (DocumentFilterDocumentTypes != other.DocumentFilterDocumentTypes) return true;
            return OtherwiseBecameDirty(other);
        }
    }
}
