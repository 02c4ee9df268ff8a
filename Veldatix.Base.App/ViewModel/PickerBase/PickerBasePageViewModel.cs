/*
 * Single-select picker page. On navigation it loads AllItems in the background through the
 * factory's plain overload and raises the busy flag while doing so. Assigning SelectedItem returns
 * that item to the previous page at once. The item's Idx and SystemId go under the result key's
 * string name, along with whatever AddAdditionalParameters adds.
 */
using System.Linq;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.Interfaces.PickerBase;
using Prism.Navigation;

// ReSharper disable once CheckNamespace

namespace Veldatix.Base.App.ViewModel.PickerBase
{
    public abstract class PickerBasePageViewModel : PickerBasePageViewModelBase
    {
        private PickerItem _selectedItem;

        protected PickerBasePageViewModel(IPickerItemsFactory pickerItemsFactory,
            ItemPickedMessageBase itemPickedMessage, INavigationService navigationService,
            ILoggedMethodRunner loggedMethodRunner, string title, System.Func<PickerItem, int> keySelector = null)
            : base(pickerItemsFactory, itemPickedMessage, navigationService, loggedMethodRunner, title, keySelector)
        {
        }

        public PickerItem SelectedItem
        {
            // Read by the view. After each selection it is null again, since the setter clears the
            // field.
            get => _selectedItem;
            set
            {
                // A null assignment only stores null and does nothing else. A non-null one
                // navigates back and then clears the field.
                _selectedItem = value;
                if (_selectedItem == null) return;
                SelectItem(_selectedItem);
                _selectedItem = null;
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            LoggedMethodRunner.TryCatchMethodAsync(async () =>
            {
                IsGetPickerItemsBusy = true;
                // ReSharper disable once PossibleMultipleEnumeration
                AllItems = (await PickerItemsFactory.GetPickerItemsAsync(parameters)).ToList();
                IsGetPickerItemsBusy = false;
            });
        }

        protected virtual void SelectItem(PickerItem item)
        {
            // Null can reach here only through a direct call, since the setter filters it out. It
            // then navigates back with empty parameters and without AddAdditionalParameters.
            // Otherwise both ids are added under the same string key.
            var parameters = item == null
                ? new NavigationParameters()
                : AddAdditionalParameters(new NavigationParameters
                {
                    {ItemPickedMessage.ToString(), item.Idx},
                    {ItemPickedMessage.ToString(), item.SystemId}
                });
            LoggedMethodRunner.TryCatchMethod(() => NavigationService.GoBackAsync(parameters));
        }
    }
}
