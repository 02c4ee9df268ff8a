/*
 * Contract for wrapping a GetOrder in its view model.
 */
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories
{
    public interface IGetOrderViewModelFactory
    {
        /// <summary>
        /// isEditable defaults to false and both callbacks to null; the after-delete callback takes
        /// a nullable int, the details callback a string.
        /// </summary>
        GetOrderViewModel GetGetOrderViewModel(GetOrder getOrder, INavigationService navigationService, bool isEditable = false, 
            Action<int?> onAfterDeleteAction = null, Action<string> onDetailsNavigated = null);
    }
}
