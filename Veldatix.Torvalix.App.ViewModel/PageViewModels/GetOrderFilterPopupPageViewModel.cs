/*
 * Filter popup for the get order list that edits the status filter stored in UserSettings. Tapping
 * the status row opens the shared enum picker with GetOrderStatusType and the current selection.
 * When the picker returns, OnNavigatedTo copies the picked values into UserSettings and refreshes
 * the summary text. Every close through NavigateBackCommand publishes FilterUpdated after
 * navigating, so list pages can reload with the new filter.
 */
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class GetOrderFilterPopupPageViewModel : FilterPopupPageViewModelBase, INavigatedAware
    {
        #region members

        private string _selectedStatusesDisplayNames;

        #endregion

        #region ctors

        public GetOrderFilterPopupPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService,
                IUserSettingsRepository userSettingsRepository, IEnumDictionary enumDictionary) :
            base(viewModelEssentials, navigationService, userSettingsRepository, enumDictionary)
        {
            // Replacing the inherited command also changes what the base Save and Reset run after
            // saving, so they publish FilterUpdated too.
            NavigateBackCommand = new DelegateCommand(navigateBack);
            NavigateToStatusFilterCommand = new DelegateCommand(navigateToStatusFilter);
        }

        #endregion

        #region commands

        public DelegateCommand NavigateToStatusFilterCommand { get; }

        #endregion

        #region properties

        public string SelectedStatusesDisplayNames
        {
            get => _selectedStatusesDisplayNames;
            set => SetProperty(ref _selectedStatusesDisplayNames, value);
        }

        #endregion

        #region  methods

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The keys match the names the picker uses for its result. Arrivals without an enum
            // type, such as first display, skip straight to the summary refresh.
            if (parameters.TryGetValue<Type>(Veldatix.Base.App.ViewModel.PickerBase.ItemPickedMessageBase.EnumType.ToString(), out var enumType))
            {
                // The type check keeps a selection from a picker for some other enum from being
                // stored as get order statuses.
                if (enumType == typeof(GetOrderStatusType) &&
                    parameters.TryGetValue<List<int>>(Veldatix.Base.App.ViewModel.PickerBase.ItemPickedMessageBase.SelectedEnums.ToString(), out var selected))
                {
                    UserSettings.SetGetOrderFilterStatuses(selected);
                }
            }

            // Runs on every arrival, so the summary reflects the stored filter even when nothing
            // was picked.
            updateSelectedStatusesDisplayNames();
        }

        public override void DefaultUserSettings()
        {
            UserSettings.DefaultGetOrderFilter();
        }

        /// <summary>
        /// The event is published only after GoBackAsync completes, so listeners handle it once the
        /// popup has closed.
        /// </summary>
        private async void navigateBack()
        {
            await NavigationService.GoBackAsync();
            Essentials.EventAggregator.GetEvent<FilterUpdated>().Publish();
        }

        private async void navigateToStatusFilter()
        {
            // The current selection is sent along so the picker opens with those statuses already
            // checked.
            await NavigationService.NavigateAsync(UiExperienceBase.EnumsPickerPopup.ToString(),
                new NavigationParameters()
                    .Add(NavigationParameterNameBase.EnumType, typeof(GetOrderStatusType))
                    .Add(NavigationParameterNameBase.SelectedEnums, UserSettings.GetGetOrderFilterStatuses())
                    .Add(NavigationParameterNameBase.Title, EmbeddedResources.Instance.Status));
        }

        /// <summary>
        /// A null or empty list means no status filter and shows the AllStatuses text. Otherwise
        /// each stored value is translated and the results are joined with ", ". For example, two
        /// selected statuses give their two translations separated by a comma and a space.
        /// </summary>
        private void updateSelectedStatusesDisplayNames()
        {
            var list = UserSettings.GetGetOrderFilterStatuses();

            if (list.IsNullOrEmpty())
            {
                SelectedStatusesDisplayNames = EmbeddedResources.Instance.AllStatuses;
                return;
            }

            var statuses = list.Select(x => EnumDictionary.GetTranslation<GetOrderStatusType>(x));

            SelectedStatusesDisplayNames = string.Join(", ", statuses);
        }
        #endregion
    }
}
