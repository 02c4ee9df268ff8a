/*
 * Backs the issue filter popup by reading and writing the issue filter held in UserSettings. Three
 * pickers (responsible person, level and sorting) each turn a stored setting into a list position
 * and back, using a fixed dictionary of enum keys and localized labels. Status and issue type are
 * picked in separate popups opened by the two commands. When navigation returns here,
 * OnNavigatedTo stores the picked value and then rebuilds the two summary labels from the
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.Pickers;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Commands;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class IssueFilterPopupPageViewModel : FilterPopupPageViewModelBase, INavigatedAware
    {
        /// <summary>
        /// Turns the index returned by the issue-type picker into a code, and turns the stored code
        /// into a description.
        /// </summary>
        private readonly IIssueTypeRepository _issueTypeRepository;
        /// <summary>
        /// Read once in the constructor; its ResourceNo is the value that "My issues" stores as the
        /// responsible-person filter.
        /// </summary>
        private readonly AppConfig _appConfig;

        private enum IssueFilterResponsiblePerson
        {
            MyIssues,
            AllIssues
        }

        /// <summary>
        /// Each picker takes its label array from a dictionary's Values and its index from a key's
        /// position in the same dictionary's Keys, so labels and positions follow one enumeration
        /// order. Adding or reordering entries changes the positions the pickers use.
        /// </summary>
        private static readonly Dictionary<IssueFilterResponsiblePerson, string> _responsiblePersonDictionary = new Dictionary<IssueFilterResponsiblePerson, string>
        {
            {IssueFilterResponsiblePerson.MyIssues, EmbeddedResources.Instance.MyIssues},
            {IssueFilterResponsiblePerson.AllIssues, EmbeddedResources.Instance.AllIssues},
        };

        public static readonly IReadOnlyDictionary<IssueFilterLevelType, string> IssueLevelDictionary = new Dictionary<IssueFilterLevelType, string>
        {
            {IssueFilterLevelType.ThisLevelAndBelow, EmbeddedResources.Instance.ThisLevelAndBelow},
            {IssueFilterLevelType.ThisLevelOnly, EmbeddedResources.Instance.ThisLevelOnly},
        };

        private static readonly Dictionary<IssueFilterSortingType, string> _issueSortingDictionary = new Dictionary<IssueFilterSortingType, string>
        {
            {IssueFilterSortingType.Deadline, EmbeddedResources.Instance.Deadline},
            {IssueFilterSortingType.CreatedOn, EmbeddedResources.Instance.CreatedOn},
        };

        public IssueFilterPopupPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IUserSettingsRepository userSettingsRepository, IIssueTypeRepository issueTypeRepository, IAppConfigRepository appConfigRepository, IEnumDictionary enumDictionary) : base(viewModelEssentials, navigationService, userSettingsRepository, enumDictionary)
        {
            _issueTypeRepository = issueTypeRepository;
            _appConfig = appConfigRepository.Get(false);

            NavigateToStatusFilterCommand = new DelegateCommand(navigateToStatusFilter);
            NavigateToIssueTypeFilterCommand = new DelegateCommand(navigateToIssueTypeFilter);
        }

        public DelegateCommand NavigateToStatusFilterCommand { get; }
        public DelegateCommand NavigateToIssueTypeFilterCommand { get; }

        private string _selectedStatusesDisplayNames;

        public string SelectedStatusesDisplayNames
        {
            get => _selectedStatusesDisplayNames;
            set => SetProperty(ref _selectedStatusesDisplayNames, value);
        }

        private string _issueTypeDescription;

        public string IssueTypeDescription
        {
            get => _issueTypeDescription;
            set => SetProperty(ref _issueTypeDescription, value);
        }

        public string[] ResponsiblePersonList => _responsiblePersonDictionary.Values.ToArray();

        public int ResponsiblePersonIndex
        {
            get
            {
                // A null setting means no responsible-person filter and shows All issues. Any
                // non-null value shows as My issues, not only the current resource number.
                return UserSettings.IssueFilterResponsiblePerson == null
                    ? _responsiblePersonDictionary.Keys.ToList().IndexOf(IssueFilterResponsiblePerson.AllIssues)
                    : _responsiblePersonDictionary.Keys.ToList().IndexOf(IssueFilterResponsiblePerson.MyIssues);
            }
            set
            {
                // value is a picker position in the dictionary's order: 0 for My issues and 1 for
                // All issues. ElementAt throws for any position outside that range.
                var selectedItem = _responsiblePersonDictionary.ElementAt(value).Key;

                switch (selectedItem)
                {
                    case IssueFilterResponsiblePerson.MyIssues:
                        UserSettings.IssueFilterResponsiblePerson = _appConfig.ResourceNo;
                        break;

                    case IssueFilterResponsiblePerson.AllIssues:
                        UserSettings.IssueFilterResponsiblePerson = null;
                        break;
                }
            }
        }

        public string[] IssueLevels => IssueLevelDictionary.Values.ToArray();

        public int IssueLevelIndex
        {
            get
            {
                // With no stored level, the picker falls back to This level and below, which is
                // position 0.
                return UserSettings.IssueFilterLevel == null
                    ? IssueLevelDictionary.Keys.ToList().IndexOf(IssueFilterLevelType.ThisLevelAndBelow)
                    : IssueLevelDictionary.Keys.ToList().IndexOf(UserSettings.IssueFilterLevel.Value);
            }
            // The enum key at the chosen position is stored, not the position itself.
            set => UserSettings.IssueFilterLevel = IssueLevelDictionary.ElementAt(value).Key;
        }

        public string[] IssueSortings => _issueSortingDictionary.Values.ToArray();

        public int IssueSortingIndex
        {
            get
            {
                // With no stored sorting, the picker shows Deadline, which is position 0.
                return UserSettings.IssueFilterSorting == null
                    ? _issueSortingDictionary.Keys.ToList().IndexOf(IssueFilterSortingType.Deadline)
                    : _issueSortingDictionary.Keys.ToList().IndexOf(UserSettings.IssueFilterSorting.Value);
            }
            set => UserSettings.IssueFilterSorting = _issueSortingDictionary.ElementAt(value).Key;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // An enum-picker result is checked first. An issue-type result is looked for only when
            // the parameters carry no enum type.
            if (parameters.TryGetValue<Type>(ItemPickedMessageBase.EnumType.ToString(), out var enumType))
            {
                // Only a status selection is stored. An enum result of any other type, or one
                // without a selected list, leaves the settings unchanged.
                if (enumType == typeof(IssueStatusType) && parameters.TryGetValue(ItemPickedMessageBase.SelectedEnums.ToString(), out List<int> selectedStatuses))
                {
                    UserSettings.SetIssueFilterStatuses(selectedStatuses);
                }
            }
            else if (parameters.TryGetValue<int?>(ItemPickedMessage.IssueType.ToString(), out var issueTypeIdx))
            {
                // A found issue type is stored by its code. When the lookup fails, the type filter
                // is cleared to null.
                UserSettings.IssueFilterType = _issueTypeRepository.TryGetByIdx(issueTypeIdx, out var issueType)
                    ? issueType.Code
                    : null;
            }

            // Both labels are rebuilt on every arrival, including one with no picker result, so
            // they follow the stored settings.
            updateSelectedStatusesDisplayNames();
            updateIssueTypeDescription();
        }

        /// <summary>
        /// Resetting goes through UserSettings, so the three index getters then show whatever
        /// defaults it leaves.
        /// </summary>
        public override void DefaultUserSettings() => UserSettings.DefaultIssueFilter();

        private async void navigateToStatusFilter()
        {
            // The stored statuses are sent as the current selection, and OnNavigatedTo stores a
            // returned status list.
            await NavigationService.NavigateAsync(UiExperienceBase.EnumsPickerPopup.ToString(), new NavigationParameters()
                .Add(NavigationParameterNameBase.EnumType, typeof(IssueStatusType))
                .Add(NavigationParameterNameBase.SelectedEnums, UserSettings.GetIssueFilterStatuses())
                .Add(NavigationParameterNameBase.Title, EmbeddedResources.Instance.Status));
        }

        private async void navigateToIssueTypeFilter()
        {
            // The picker is asked to include a none option. A returned index that matches no issue
            // type clears the filter in OnNavigatedTo.
            await NavigationService.NavigateAsync(UiExperience.IssueTypePickerPopup.ToString(), new NavigationParameters().Add(NavigationParameterNameBase.IncludeNone, true));
        }

        private void updateSelectedStatusesDisplayNames()
        {
            var statuses = UserSettings.GetIssueFilterStatuses();

            // A null or empty list means no status filter, so the label shows All statuses instead
            // of an empty string.
            if (statuses.IsNullOrEmpty())
            {
                SelectedStatusesDisplayNames = EmbeddedResources.Instance.AllStatuses;
                return;
            }

            // Each status number is translated on its own and the results are joined, so two
            // statuses give their two translations separated by a comma and a space.
            var statusDisplayNames = statuses.Select(x => EnumDictionary.GetTranslation(x));
            SelectedStatusesDisplayNames = string.Join(", ", statusDisplayNames);
        }

        private void updateIssueTypeDescription()
        {
            // With no type filter, the description is cleared.
            if (UserSettings.IssueFilterType.IsNullOrEmpty())
            {
                IssueTypeDescription = null;
                return;
            }

            // When the stored code has no matching issue type, the previous description stays in
            // place.
            if (_issueTypeRepository.TryGet(UserSettings.IssueFilterType, out var issueType))
            {
                IssueTypeDescription = issueType.Description;
            }
        }
    }
}
