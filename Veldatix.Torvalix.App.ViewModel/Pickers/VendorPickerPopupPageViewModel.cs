/*
 * Vendor picker popup built on the shared picker base. It also publishes a VendorPicked event on
 * each selection or close, so listeners are notified in addition to the navigation result.
 */
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Prism.Commands;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
    public class VendorPickerPopupPageViewModel : PickerPopupBasePageViewModel
    {
        private readonly IViewModelEssentials _essentials;

        public VendorPickerPopupPageViewModel(IViewModelEssentials viewModelEssentials,
                                              IVendorPickerItemsFactory vendorPickerItemsFactory,
                                              INavigationService navigationService,
                                              ILoggedMethodRunner loggedMethodRunner) : base(vendorPickerItemsFactory, Veldatix.Torvalix.App.ViewModel.Pickers.ItemPickedMessage.Vendor, navigationService, loggedMethodRunner, EmbeddedResources.Instance.Vendor)
        {
            _essentials = viewModelEssentials;
            // Replaces the base back command, so that closing the popup also publishes a
            // VendorPicked event.
            NavigateBackCommand = new DelegateCommand(navigateBack);
        }

        protected override async void SelectItem(PickerItem item)
        {
            // A null item yields empty parameters, which listeners receive as nothing picked;
            // otherwise the item's values are combined with the base class's additional
            // parameters.
            var parameters = item == null
                ? new NavigationParameters()
                : AddAdditionalParameters(new NavigationParameters {
                    { ItemPickedMessage.ToString(), item.Idx },
                    { ItemPickedMessage.ToString(), item.SystemId }
                });

            // The popup closes first, and the same parameters object is then published to event
            // subscribers.
            await NavigationService.GoBackAsync(parameters);
            _essentials.EventAggregator.GetEvent<VendorPicked>().Publish(parameters);
        }

        private void navigateBack()
        {
            // The go-back call is started but not awaited, so the event below may be published
            // before the popup has closed.
            _essentials.LoggedMethodRunner.TryCatchMethod(() => NavigationService.GoBackAsync());
            // Publishes empty parameters, the same result that a null selection produces in
            // SelectItem.
            _essentials.EventAggregator.GetEvent<VendorPicked>().Publish(new NavigationParameters());
        }
    }
}
