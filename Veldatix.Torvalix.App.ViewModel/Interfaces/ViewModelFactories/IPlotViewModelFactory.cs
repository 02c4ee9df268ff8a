/*
 * Contract for wrapping a Plot in its view model.
 */
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories
{
    public interface IPlotViewModelFactory
    {
        /// <summary>
        /// Two bools sit side by side, maintenance and renovation first and editability second, so
        /// swapping them still compiles.
        /// </summary>
        PlotViewModel GetPlotViewModel(Plot plot, INavigationService navigationService, bool isMaintenanceAndRenovationEnabled, bool isEditable, 
            Action<string> onDetailsNavigated);
    }
}
