/*
 * Wraps a single purchase line in a PurchaseLineViewModel, supplying the injected shared services
 * and purchase-line repository alongside the caller's navigation service. No lookup or calculation
 * happens here.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class PurchaseLineViewModelFactory : IPurchaseLineViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IPurchaseLineRepository _purchaseLineRepository;

        public PurchaseLineViewModelFactory(
            IViewModelEssentials viewModelEssentials,
            IPurchaseLineRepository purchaseLineRepository)
        {
            _viewModelEssentials = viewModelEssentials;
            _purchaseLineRepository = purchaseLineRepository;
        }

        /// <summary>
        /// amountsOnly is forwarded untouched; how it changes the view is decided inside
        /// PurchaseLineViewModel.
        /// </summary>
        public PurchaseLineViewModel GetPurchaseLineViewModel(PurchaseLine purchaseLine, INavigationService navigationService, bool amountsOnly)
        {
            return new PurchaseLineViewModel(purchaseLine, _viewModelEssentials, navigationService, _purchaseLineRepository, amountsOnly);
        }
    }
}
