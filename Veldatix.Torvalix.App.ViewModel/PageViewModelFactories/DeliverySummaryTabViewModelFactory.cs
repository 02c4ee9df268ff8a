/*
 * Builds a new DeliverySummaryTabViewModel on each request. Six services arrive once through the
 * constructor and are kept in readonly fields. Each call to GetDeliverySummaryTabViewModel hands
 * those same shared instances to the view model, together with the caller's navigation service and
 * delivery id.
 */
using System;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using Veldatix.Base.App.ViewModel.Other;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModelFactories
{
    public class DeliverySummaryTabViewModelFactory : IDeliverySummaryTabViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IDeliveryRepository _deliveryRepository;
        private readonly IPlotRepository _plotRepository;
        private readonly IDeliveryStatusMgt _deliveryStatusMgt;
        private readonly IDeliverySummaryService _deliverySummaryService;
        private readonly IEventSubscriber _eventSubscriber;

        /// <summary>
        /// Stores each argument as given and does no checks. A null service here is passed on
        /// unchanged to every view model built later.
        /// </summary>
        public DeliverySummaryTabViewModelFactory(IViewModelEssentials viewModelEssentials, IDeliveryRepository deliveryRepository,
                                                  IPlotRepository plotRepository, IDeliveryStatusMgt deliveryStatusMgt,
                                                  IDeliverySummaryService deliverySummaryService, IEventSubscriber eventSubscriber)
        {
            _viewModelEssentials = viewModelEssentials;
            _deliveryRepository = deliveryRepository;
            _plotRepository = plotRepository;
            _deliveryStatusMgt = deliveryStatusMgt;
            _deliverySummaryService = deliverySummaryService;
            _eventSubscriber = eventSubscriber;
        }

        /// <summary>
        /// Returns a fresh object on every call, since nothing is cached. Two calls with the same
        /// deliveryId give two independent view models that share only the injected services. The
        /// navigation service is taken per call rather than from the constructor, so each caller
        /// supplies its own. deliveryId is forwarded as is, including null.
        /// </summary>
        public DeliverySummaryTabViewModel GetDeliverySummaryTabViewModel(INavigationService navigationService, Guid? deliveryId)
        {
            return new DeliverySummaryTabViewModel(_viewModelEssentials, navigationService, _deliveryRepository,
                                                   _plotRepository, _deliveryStatusMgt, _deliverySummaryService,
                                                   _eventSubscriber, deliveryId);
        }
    }
}
