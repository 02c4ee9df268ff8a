/*
 * Backs the checklist copy filter popup and works on the user settings held by
 * FilterPopupPageViewModelBase. A two-entry dictionary supplies both the level picker's labels and
 * the mapping between a picker index and ChecklistFilterLevel. The status filter is chosen in a
 * separate enum picker, which is sent the current selection. OnNavigatedTo stores the list the
 * picker returns in the settings and then refreshes the summary text of the selected statuses.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Service.Localization;
using Prism.Commands;
using Prism.Navigation;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ChecklistCopyFilterPopupPageViewModel : FilterPopupPageViewModelBase, INavigatedAware
    {
        private string _selectedStatusesDisplayNames;

        /// <summary>
        /// Order matters here: ChecklistLevels and ChecklistLevelIndex both enumerate this
        /// dictionary, so ThisLevelAndBelow sits at index 0 and ThisLevelOnly at index 1 in both.
        /// </summary>
        public static readonly IReadOnlyDictionary<ChecklistFilterLevelType, string> ChecklistFilterLevelDictionary =
            new Dictionary<ChecklistFilterLevelType, string>
            {
                {ChecklistFilterLevelType.ThisLevelAndBelow, EmbeddedResources.Instance.ThisLevelAndBelow},
                {ChecklistFilterLevelType.ThisLevelOnly, EmbeddedResources.Instance.ThisLevelOnly}
            };

        public ChecklistCopyFilterPopupPageViewModel(
            IViewModelEssentials viewModelEssentials,
            INavigationService navigationService,
            IUserSettingsRepository userSettingsRepository,
            IEnumDictionary enumDictionary)
        : base(viewModelEssentials, navigationService, userSettingsRepository, enumDictionary)
        {
            NavigateToStatusFilterCommand = new DelegateCommand(navigateToStatusFilter);
        }

        public DelegateCommand NavigateToStatusFilterCommand { get; }

        public string SelectedStatusesDisplayNames
        {
            get => _selectedStatusesDisplayNames;
            set => SetProperty(ref _selectedStatusesDisplayNames, value);
        }

        public string[] ChecklistLevels => ChecklistFilterLevelDictionary.Values.ToArray();

        public int ChecklistLevelIndex
        {
            get
            {
                // With no stored level, the picker shows ThisLevelAndBelow at index 0 without
                // writing that level to the settings.
                if (UserSettings.ChecklistFilterLevel.HasValue)
                {
                    return ChecklistFilterLevelDictionary.Keys
                        .ToList().IndexOf(UserSettings.ChecklistFilterLevel.Value);
                }
                return ChecklistFilterLevelDictionary.Keys
                    .ToList().IndexOf(ChecklistFilterLevelType.ThisLevelAndBelow);
            }
            set
            {
                // Maps the picker index back to a level; for example, 1 becomes ThisLevelOnly.
                // ElementAt throws for any index outside 0 to 1.
                UserSettings.ChecklistFilterLevel = ChecklistFilterLevelDictionary.ElementAt(value).Key;
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters) { }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The settings change only when the returned enum type is ChecklistCopyStatusType and
            // a status list came back; on any other return, or on a first visit, they stay as they
            // were.
            if (parameters.TryGetValue(ItemPickedMessageBase.EnumType.ToString(), out System.Type enumType)
                && (enumType == typeof(ChecklistCopyStatusType))
                && parameters.TryGetValue(ItemPickedMessageBase.SelectedEnums.ToString(), out List<int> selectedFilterStatuses))
            {
                UserSettings.SetChecklistCopyFilterStatuses(selectedFilterStatuses);
            }

            // Runs on every navigation to the page, so the summary is filled on first display as
            // well as after picking.
            updateSelectedStatusesDisplayNames();
        }

        public override void DefaultUserSettings() => UserSettings.DefaultChecklistCopyFilter();

        private async void navigateToStatusFilter()
        {
            // Sends the current statuses so the picker starts from the existing selection; its
            // result arrives in OnNavigatedTo.
            await NavigationService.NavigateAsync(UiExperienceBase.EnumsPickerPopup.ToString(),
                new NavigationParameters()
                        .Add(NavigationParameterNameBase.EnumType, typeof(ChecklistCopyStatusType))
                        .Add(NavigationParameterNameBase.SelectedEnums, UserSettings.GetChecklistCopyFilterStatuses())
                        .Add(NavigationParameterNameBase.Title, EmbeddedResources.Instance.Status));
        }

        private void updateSelectedStatusesDisplayNames()
        {
            var selectedStatusTypes = UserSettings.GetChecklistCopyFilterStatuses();

            // A null or empty selection is shown as the all-statuses text.
            if (selectedStatusTypes.IsNullOrEmpty())
            {
                SelectedStatusesDisplayNames = EmbeddedResources.Instance.AllStatuses;
                return;
            }

            // Each stored status is translated and the results are joined with ", ", so two
            // statuses give their two translations separated by a comma and a space.
            var allSelectedStatuses = selectedStatusTypes.Select(x => EnumDictionary.GetTranslation(x));
            SelectedStatusesDisplayNames = string.Join(", ", allSelectedStatuses);
        }
    }
}
