/*
 * Creates a PlotViewModel for each plot, giving it the shared services and repositories this
 * factory receives by injection. Callers supply the per-plot data: the plot, the navigation
 * service of the current page, whether maintenance and renovation and editing are allowed, and a
 * callback. No repository is queried here; the factory only forwards arguments.
 */
using Veldatix.Base.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;
using System;
using Veldatix.Base.App.ViewModel.Other;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class PlotViewModelFactory : IPlotViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IPlotRepository _plotRepository;
        private readonly IHouseModelRepository _houseModelRepository;
        private readonly IEnumDictionary _enumDictionary;

        public PlotViewModelFactory(
            IViewModelEssentials viewModelEssentials,
            IPlotRepository plotRepository,
            IHouseModelRepository houseModelRepository,
            IEnumDictionary enumDictionary)
        {
            _viewModelEssentials = viewModelEssentials;
            _plotRepository = plotRepository;
            _houseModelRepository = houseModelRepository;
            _enumDictionary = enumDictionary;
        }

        /// <summary>
        /// onDetailsNavigated is passed through unchanged, and the factory neither invokes it nor
        /// checks it.
        /// </summary>
        public PlotViewModel GetPlotViewModel(Plot plot, INavigationService navigationService, bool isMaintenanceAndRenovationEnabled, bool isEditable, Action<string> onDetailsNavigated)
        {
            return new PlotViewModel(plot, _viewModelEssentials, navigationService, _plotRepository, _houseModelRepository, _enumDictionary, isMaintenanceAndRenovationEnabled, isEditable, onDetailsNavigated);
        }
    }
}
