/*
 * Backs the application filter popup, which keeps the selected application statuses in user
 * settings and shows them as one line of text. The status row opens the shared enum picker, seeded
 * with the stored statuses. When that picker returns, OnNavigatedTo writes the picked values to
 * user settings and rebuilds the display text. Closing the popup goes back and then publishes
 * FilterUpdated, so list pages can reload with the new filter.
 */
using Veldatix.Base;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ApplicationFilterPopupPageViewModel : FilterPopupPageViewModelBase, INavigatedAware
    {
        private string _selectedStatusesDisplayNames;

        public ApplicationFilterPopupPageViewModel(IViewModelEssentials viewModelEssentials,
                                                   INavigationService navigationService,
                                                   IUserSettingsRepository userSettingsRepository,
                                                   IEnumDictionary enumDictionary) : base(viewModelEssentials, navigationService, userSettingsRepository, enumDictionary)
        {
            NavigateBackCommand = new DelegateCommand(navigateBack);
            NavigateToStatusFilterCommand = new DelegateCommand(navigateToStatusFilter);
        }

        public DelegateCommand NavigateToStatusFilterCommand { get; }

        public string SelectedStatusesDisplayNames
        {
            get => _selectedStatusesDisplayNames;
            set => SetProperty(ref _selectedStatusesDisplayNames, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Picked values are accepted only when the returned enum type is
            // ApplicationStatusType; results from any other enum picker are ignored.
            if (parameters.TryGetValue(ItemPickedMessageBase.EnumType.ToString(), out Type type) && type == typeof(ApplicationStatusType) &&
                parameters.TryGetValue(ItemPickedMessageBase.SelectedEnums.ToString(), out List<int> selectedEnumEnums))
            {
                // The picked statuses arrive as a list of ints and are stored as they are.
                UserSettings.SetApplicationFilterStatuses(selectedEnumEnums);
            }

            // Runs on every arrival, including the first, so the label also reflects statuses
            // stored from an earlier session.
            updateSelectedStatusesDisplayNames();
        }

        /// <summary>
        /// Used by the base class when the filter is reset to its defaults.
        /// </summary>
        public override void DefaultUserSettings()
        {
            UserSettings.DefaultApplicationFilter();
        }

        private async void navigateBack()
        {
            // The event is published only after the popup has closed, so subscribers reload once
            // the previous page is showing again.
            await NavigationService.GoBackAsync();
            Essentials.EventAggregator.GetEvent<FilterUpdated>().Publish();
        }

        private async void navigateToStatusFilter()
        {
            // The current selection is passed along, so the picker opens with those statuses
            // already checked.
            await NavigationService.NavigateAsync(UiExperienceBase.EnumsPickerPopup.ToString(), new NavigationParameters()
                .Add(NavigationParameterNameBase.EnumType, typeof(ApplicationStatusType))
                .Add(NavigationParameterNameBase.SelectedEnums, UserSettings.GetApplicationFilterStatuses())
                .Add(NavigationParameterNameBase.Title, EmbeddedResources.Instance.Status));
        }

        private void updateSelectedStatusesDisplayNames()
        {
            List<ApplicationStatusType> selectedStatusNames = UserSettings.GetApplicationFilterStatuses();

            // A null or empty list means no status filter, and it is shown as all statuses.
            if (selectedStatusNames.IsNullOrEmpty())
            {
                SelectedStatusesDisplayNames = EmbeddedResources.Instance.AllStatuses;
                return;
            }

            // Each status is translated and joined with a comma and a space; for example, two
            // statuses become their two translations separated by ", ".
            var displayNames = selectedStatusNames.Select(x => EnumDictionary.GetTranslation(x));
            SelectedStatusesDisplayNames = string.Join(", ", displayNames);
        }
    }
}
