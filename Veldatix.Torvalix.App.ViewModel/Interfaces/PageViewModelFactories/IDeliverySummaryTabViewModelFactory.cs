/*
 * Contract for building a delivery summary tab view model from a navigation service and a nullable
 * delivery id.
 */
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface IDeliverySummaryTabViewModelFactory
    {
        DeliverySummaryTabViewModel GetDeliverySummaryTabViewModel(INavigationService navigationService, Guid? deliveryId);
    }
}
