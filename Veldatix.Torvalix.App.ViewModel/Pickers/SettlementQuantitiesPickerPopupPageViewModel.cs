/*
 * Multi-select popup page for settlement quantities, fed by the settlement quantities factory.
 * Unlike the plot and project popups, it keeps no extra ids and adds no parameters of its own.
 */
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Prism.Navigation;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
    public class SettlementQuantitiesPickerPopupPageViewModel : MultiselectPickerPageViewModel
    {
        #region Constructors

        /// <summary>
        /// Picks are reported with the SettlementQuantities item-picked message.
        /// </summary>
        public SettlementQuantitiesPickerPopupPageViewModel(ISettlementQuantitiesPickerItemsFactory factory, INavigationService navigationService, ILoggedMethodRunner loggedMethodRunner)
            : base(factory, Veldatix.Torvalix.App.ViewModel.Pickers.ItemPickedMessage.SettlementQuantities, navigationService, loggedMethodRunner)
        {
        }

        #endregion
    }
}
