/*
 * Builds GetOrderViewModel instances for one GetOrder at a time, using the shared repository and
 * enum dictionary. Each call receives two separate callbacks from the caller, one for after delete
 * and one for details navigation.
 */
using System;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class GetOrderViewModelFactory : IGetOrderViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IGetOrderRepository _getOrderRepository;
        private readonly IEnumDictionary _enumDictionary;

        public GetOrderViewModelFactory(IViewModelEssentials viewModelEssentials, IGetOrderRepository getOrderRepository, IEnumDictionary enumDictionary)
        {
            _viewModelEssentials = viewModelEssentials;
            _getOrderRepository = getOrderRepository;
            _enumDictionary = enumDictionary;
        }

        /// <summary>
        /// Both callbacks go to the view model unchanged and in this order: the after-delete
        /// callback first, the details callback second.
        /// </summary>
        public GetOrderViewModel GetGetOrderViewModel(GetOrder getOrder, INavigationService navigationService, bool isEditable, Action<int?> onAfterDeleteAction, Action<string> onDetailsNavigated)
        {
            return new GetOrderViewModel(getOrder, _viewModelEssentials, navigationService, _getOrderRepository, _enumDictionary, isEditable, onAfterDeleteAction, onDetailsNavigated);
        }
    }
}
