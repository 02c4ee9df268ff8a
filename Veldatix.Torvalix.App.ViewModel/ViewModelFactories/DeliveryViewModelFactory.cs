/*
 * Creates DeliveryViewModel instances from a Delivery, using one shared repository and the shared
 * essentials. The caller provides navigation, a plot number string, editability and a details
 * callback on each call, and gets a new view model every time.
 */
using System;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class DeliveryViewModelFactory : IDeliveryViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IDeliveryRepository _deliveryRepository;

        public DeliveryViewModelFactory(IViewModelEssentials viewModelEssentials, IDeliveryRepository deliveryRepository)
        {
            _viewModelEssentials = viewModelEssentials;
            _deliveryRepository = deliveryRepository;
        }

        /// <summary>
        /// plotNo is passed through without validation, so null or empty values reach the view
        /// model unchanged.
        /// </summary>
        public DeliveryViewModel GetDeliveryViewModel(Delivery delivery, INavigationService navigationService, string plotNo,
            bool isEditable, Action<string> onDetailsNavigated)
        {
            return new DeliveryViewModel(delivery, _viewModelEssentials, navigationService, _deliveryRepository, plotNo, isEditable, onDetailsNavigated);
        }
    }
}
