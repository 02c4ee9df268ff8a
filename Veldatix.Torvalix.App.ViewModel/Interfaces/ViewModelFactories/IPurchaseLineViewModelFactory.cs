/*
 * Contract for wrapping a PurchaseLine in its view model, with an amountsOnly flag and no
 * editability flag.
 */
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories
{
    public interface IPurchaseLineViewModelFactory
    {
        PurchaseLineViewModel GetPurchaseLineViewModel(PurchaseLine purchaseLine, INavigationService navigationService, bool amountsOnly);
    }
}
