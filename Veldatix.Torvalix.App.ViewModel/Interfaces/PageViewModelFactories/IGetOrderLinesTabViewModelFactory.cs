/*
 * Contract for building the lines tab view model of a GetOrder from a navigation service, a
 * nullable id and an editability flag.
 */
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface IGetOrderLinesTabViewModelFactory
    {
        GetOrderLinesTabViewModel GetGetOrderLinesTabViewModel(INavigationService navigationService,  Guid? getOrderId, bool isEditable);
    }
}
