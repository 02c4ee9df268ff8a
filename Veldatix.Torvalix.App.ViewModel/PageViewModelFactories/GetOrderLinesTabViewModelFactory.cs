/*
 * Builds GetOrderLinesTabViewModel instances. It stores the GetOrder and GetOrder line
 * repositories, a GetOrder line view model factory and shared essentials once. It passes them,
 * with a per-call navigation service, getOrderId and edit flag, into each new tab.
 */
using System;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using Veldatix.Base.App.ViewModel.Other;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModelFactories
{
    public class GetOrderLinesTabViewModelFactory : IGetOrderLinesTabViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IGetOrderRepository _getOrderRepository;
        private readonly IGetOrderLineRepository _getOrderLineRepository;
        private readonly IGetOrderLineViewModelFactory _getOrderLineViewModelFactory;

        public GetOrderLinesTabViewModelFactory(IViewModelEssentials viewModelEssentials, IGetOrderRepository getOrderRepository,
                                                IGetOrderLineRepository getOrderLineRepository,
                                                IGetOrderLineViewModelFactory getOrderLineViewModelFactory)
        {
            _viewModelEssentials = viewModelEssentials;
            _getOrderRepository = getOrderRepository;
            _getOrderLineRepository = getOrderLineRepository;
            _getOrderLineViewModelFactory = getOrderLineViewModelFactory;
        }

        /// <summary>
        /// No caching: each call constructs a separate tab. The nested line view model factory is
        /// the same instance for all of them, and getOrderId is passed as given, including null.
        /// </summary>
        public GetOrderLinesTabViewModel GetGetOrderLinesTabViewModel(INavigationService navigationService, Guid? getOrderId, bool isEditable)
        {
            return new GetOrderLinesTabViewModel(_viewModelEssentials, navigationService,
                                                 _getOrderRepository, _getOrderLineRepository, _getOrderLineViewModelFactory,
                                                 getOrderId, isEditable);
        }
    }
}
