/*
 * View model for a popup where the user picks several values of one enum. On navigation it stores
 * the enum type and title, then the base class loads the rows through the enum items factory. Each
 * tap toggles one row. ApplyFilterCommand sends the Idx of every selected row back under the
 * SelectedEnums key, and adds the enum type under EnumType. NavigateBackCommand goes back without
 * any result.
 */
using System;
using System.Linq;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Interfaces.PickerBase;
using Veldatix.Base.App.ViewModel.Other;
using Prism.Commands;
using Prism.Navigation;

// ReSharper disable once CheckNamespace

namespace Veldatix.Base.App.ViewModel.PickerBase
{
    public class EnumsPickerPopupPageViewModel : MultiselectPickerBasePageViewModel
    {
        private Type _enumType;
        private string _title;

        public EnumsPickerPopupPageViewModel(IEnumsPickerItemsFactory factory, INavigationService navigationService,
            ILoggedMethodRunner loggedMethodRunner)
            : base(factory, ItemPickedMessageBase.SelectedEnums, navigationService, loggedMethodRunner)
        {
            ApplyFilterCommand = new DelegateCommand(applyFilter);
            NavigateBackCommand = new DelegateCommand(navigateBack);
        }

        public DelegateCommand ApplyFilterCommand { get; }
        public DelegateCommand NavigateBackCommand { get; }

        /// <summary>
        /// Write-only property for the list's selected-item binding. Every non-null assignment
        /// flips that row's IsSelected, so tapping the same row twice deselects it. Null is
        /// ignored.
        /// </summary>
        public SelectablePickerItemViewModel SelectedPickerItem
        {
            set
            {
                if (value != null)
                    value.IsSelected = !value.IsSelected;
            }
        }

        /// <summary>
        /// Hides the base class's read-only localized Title so the title can come from the
        /// navigation parameters instead.
        /// </summary>
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public override void OnNavigatedTo(INavigationParameters navigationParameters)
        {
            // The type is stored before the base call starts loading, so AddAdditionalParameters
            // has it when results are sent back.
            _enumType = navigationParameters.RequireValue<Type>(
                NavigationParameterNameBase.EnumType);
            Title = navigationParameters.GetValue<string>(NavigationParameterNameBase.Title);
            base.OnNavigatedTo(navigationParameters);
        }

        protected override INavigationParameters AddAdditionalParameters(
            INavigationParameters navigationParameters)
        {
            // Echoes the enum type back to the caller, so the receiver knows which enum the
            // returned integers belong to.
            return navigationParameters.Add(ItemPickedMessageBase.EnumType, _enumType);
        }

        private void applyFilter()
        {
            // Idx.Value requires every selected row to have an Idx; rows built by the enum factory
            // always set it. An example result is [0, 2] when the first and third members are
            // ticked.
            var selectedItems = AllItems
                .Where(item => item.IsSelected)
                .Select(item => item.PickerItem.Idx.Value)
                .ToList();
            // The key is ItemPickedMessage, which this class sets to SelectedEnums in its
            // constructor.
            var navigationParameters = new NavigationParameters {{ItemPickedMessage, selectedItems}};
            LoggedMethodRunner.TryCatchMethod(() => NavigationService.GoBackAsync(AddAdditionalParameters(navigationParameters)));
        }

        private void navigateBack()
        {
            LoggedMethodRunner.TryCatchMethod(() => NavigationService.GoBackAsync());
        }
    }
}
