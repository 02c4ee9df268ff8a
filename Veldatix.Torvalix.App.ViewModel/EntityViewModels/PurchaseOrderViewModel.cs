/*
 * Wraps a purchase order together with its total and received amounts, both supplied by the caller
 * rather than read from the entity, and opens its purchase lines page.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Other;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class PurchaseOrderViewModel : ComparableEntityViewModelBase<PurchaseOrder, PurchaseOrderViewModel>, ISelectable
    {
        public PurchaseOrderViewModel(PurchaseOrder entity, IViewModelEssentials viewModelEssentials, INavigationService navigationService, IPurchaseOrderRepository purchaseOrderRepository, decimal? amount, decimal? amountReceived) : base(entity, viewModelEssentials, navigationService, purchaseOrderRepository, UiExperience.PurchaseLinesPage.ToString())
        {
            Amount = amount;
            AmountReceived = amountReceived;
            // Computed once from nullable decimals: 100 ordered with 40 received gives 60, and if
            // either value is null the open amount is null too.
            OpenAmount = amount - amountReceived;
        }

        public decimal? Amount { get; }

        public decimal? AmountReceived { get; }

        public decimal? OpenAmount { get; }

        protected override Task NavigateToDetails()
        {
            if (AppDevice.IsTablet())
                base.NavigateToDetails();

            return base.NavigateToDetails();
        }
    }
}
