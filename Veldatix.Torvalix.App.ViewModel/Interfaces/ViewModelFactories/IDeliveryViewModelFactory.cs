/*
 * Contract for wrapping a Delivery in its view model, with the plot number passed as a separate
 * string.
 */
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories
{
    public interface IDeliveryViewModelFactory
    {
        DeliveryViewModel GetDeliveryViewModel(Delivery delivery, INavigationService navigationService, string plotNo, bool isEditable, Action<string> onDetailsNavigated);
    }
}
