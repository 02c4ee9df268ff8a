/*
 * View model for a popup where the user picks several items identified by Guid. On navigation it
 * stores the item type and title, then the base class loads the rows through the items factory. A
 * tap on a row flips its selection. ApplyFilterCommand returns the SystemId of each selected row
 * under the SelectedItems key, together with the item type under ItemType. NavigateBackCommand
 * leaves without a result.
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
    public class ItemsPickerPopupPageViewModel : MultiselectPickerBasePageViewModel
    {
        private Type _itemType;
        private string _title;

        public ItemsPickerPopupPageViewModel(IItemsPickerItemsFactory factory,
            INavigationService navigationService, ILoggedMethodRunner loggedMethodRunner)
            : base(factory, ItemPickedMessageBase.SelectedItems, navigationService, loggedMethodRunner)
        {
            ApplyFilterCommand = new DelegateCommand(applyFilter);
            NavigateBackCommand = new DelegateCommand(navigateBack);
        }

        public DelegateCommand ApplyFilterCommand { get; }
        public DelegateCommand NavigateBackCommand { get; }

        /// <summary>
        /// Write-only property bound to the list's selection. Each non-null value toggles that
        /// row's IsSelected; null is ignored.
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
        /// Hides the base class's fixed localized Title so the page title can be supplied through
        /// navigation.
        /// </summary>
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public override void OnNavigatedTo(INavigationParameters navigationParameters)
        {
            // Stored before base.OnNavigatedTo so that AddAdditionalParameters can return it
            // later.
            _itemType = navigationParameters.RequireValue<Type>(
                NavigationParameterNameBase.ItemType);
            Title = navigationParameters.GetValue<string>(NavigationParameterNameBase.Title);
            base.OnNavigatedTo(navigationParameters);
        }

        protected override INavigationParameters AddAdditionalParameters(
            INavigationParameters navigationParameters)
        {
            // Returns the item type with the selection, telling the receiver what kind of ids it
            // is getting.
            return navigationParameters.Add(ItemPickedMessageBase.ItemType, _itemType);
        }

        private void applyFilter()
        {
            // Requires each selected row to have a non-null SystemId; Nullable.Value throws
            // InvalidOperationException otherwise. The result is a List of Guid, not of Guid?.
            var selectedItems = AllItems
                .Where(item => item.IsSelected)
                .Select(item => item.PickerItem.SystemId.Value)
                .ToList();
            // ItemPickedMessage is SelectedItems, as set in the constructor.
            var navigationParameters = new NavigationParameters {{ItemPickedMessage, selectedItems}};
            LoggedMethodRunner.TryCatchMethod(() => NavigationService.GoBackAsync(AddAdditionalParameters(navigationParameters)));
        }

        private void navigateBack()
        {
            LoggedMethodRunner.TryCatchMethod(() => NavigationService.GoBackAsync());
        }
    }
}
