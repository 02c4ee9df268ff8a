/*
 * Builds a PurchaseOrderViewModel together with order totals summed from the order's purchase
 * lines. The lines are fetched from the purchase-line repository by the order's SystemId. The
 * totals therefore reflect what the repository holds at the time of the call, not any amount
 * stored on the order itself.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;
using System.Linq;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class PurchaseOrderViewModelFactory : IPurchaseOrderViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IPurchaseOrderRepository _purchaseOrderRepository;
        private readonly IPurchaseLineRepository _purchaseLineRepository;

        public PurchaseOrderViewModelFactory(
            IViewModelEssentials viewModelEssentials,
            IPurchaseOrderRepository purchaseOrderRepository,
            IPurchaseLineRepository purchaseLineRepository)
        {
            _viewModelEssentials = viewModelEssentials;
            _purchaseOrderRepository = purchaseOrderRepository;
            _purchaseLineRepository = purchaseLineRepository;
        }

        public PurchaseOrderViewModel GetPurchaseOrderViewModel(PurchaseOrder purchaseOrder, INavigationService navigationService)
        {
            // ToList runs the query once, so both sums below read the same materialized lines
            // instead of querying twice.
            var purchaseLines = _purchaseLineRepository.FindSet(x => x.PurchaseOrderId == purchaseOrder.SystemId).ToList();

            // For example, lines with Amount 100 and 250 give a total of 350. An order with no
            // lines gives totals of 0.
            var totalAmount = purchaseLines?.Sum(x => x.Amount);
            var totalAmountReceived = purchaseLines?.Sum(x => x.AmountReceived);
            return new PurchaseOrderViewModel(purchaseOrder, _viewModelEssentials, navigationService, _purchaseOrderRepository, totalAmount, totalAmountReceived);
        }
    }
}
