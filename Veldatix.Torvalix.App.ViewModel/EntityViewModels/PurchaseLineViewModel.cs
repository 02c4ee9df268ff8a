/*
 * Wraps a purchase line and decides, from one flag set at construction, whether the view shows its
 * quantity or its amount.
 */
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class PurchaseLineViewModel : ComparableEntityViewModelBase<PurchaseLine, PurchaseLineViewModel>
    {
        private readonly bool _amountsOnly; 

        public PurchaseLineViewModel(PurchaseLine entity, IViewModelEssentials viewModelEssentials, INavigationService navigationService, IPurchaseLineRepository purchaseLineRepository, bool amountsOnly) : base(entity, viewModelEssentials, navigationService, purchaseLineRepository)
        {
            _amountsOnly = amountsOnly;
        }

        /// <summary>
        /// The two flags are always opposite, so exactly one of quantity and amount is visible;
        /// with amountsOnly true only the amount shows.
        /// </summary>
        public bool QuantityVisible => !_amountsOnly;

        public bool AmountVisible => _amountsOnly;
    }
}
