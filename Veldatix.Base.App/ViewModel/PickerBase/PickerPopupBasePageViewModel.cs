/*
 * Popup variant of the picker view model. It passes every constructor argument unchanged to its
 * base class and adds a command that closes the popup by navigating back.
 */
using System;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.Interfaces.PickerBase;
using Prism.Commands;
using Prism.Navigation;

namespace Veldatix.Base.App.ViewModel.PickerBase
{
    public abstract class PickerPopupBasePageViewModel : PickerBasePageViewModel
    {
        protected PickerPopupBasePageViewModel(IPickerItemsFactory pickerItemsFactory,
                                               ItemPickedMessageBase itemPickedMessage,
                                               INavigationService navigationService,
                                               ILoggedMethodRunner loggedMethodRunner,
                                               string title,
                                               Func<PickerItem, int>? keySelector = null) : base(
            pickerItemsFactory,
            itemPickedMessage,
            navigationService,
            loggedMethodRunner,
            title,
            keySelector)
        {
            NavigateBackCommand = new DelegateCommand(navigateBack);
        }

        public DelegateCommand NavigateBackCommand { get; protected set; }

        private void navigateBack()
        {
            // Runs GoBackAsync through the logged method runner's TryCatchMethod instead of
            // calling it directly.
            LoggedMethodRunner.TryCatchMethod(() => NavigationService.GoBackAsync());
        }
    }
}
