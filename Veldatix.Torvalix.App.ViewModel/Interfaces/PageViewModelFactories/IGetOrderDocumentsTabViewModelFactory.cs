/*
 * Contract for building a GetOrder's documents tab view model from a navigation service, a
 * nullable GetOrder id and an editability flag.
 */
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface IGetOrderDocumentsTabViewModelFactory
    {
        GetOrderDocumentsTabViewModel GetDocumentsTabViewModel(INavigationService navigationService, Guid? getOrderId, bool isEditable);
    }
}
