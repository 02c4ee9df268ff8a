/*
 * Page view model for the rooms of one plot; list loading is left to RoomsPageViewModelBase, and
 * this class only applies the navigation parameters and starts the reload.
 */
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Prism.Navigation;
using System;
using Veldatix.Base.App.Service;
using Veldatix.Base.App.Service.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class RoomsPageViewModel : RoomsPageViewModelBase, Prism.Navigation.IInitialize
    {
        public RoomsPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IRoomRepository roomRepository, IPlotRepository plotRepository,
                                  IRoomViewModelFactory roomViewModelFactory) : base(viewModelEssentials, navigationService, roomRepository, plotRepository, roomViewModelFactory)
        {
        }

        public void Initialize(INavigationParameters parameters)
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without SystemId, neither PlotId nor IsEditable is set and no reload runs.
                if(!parameters.ContainsKey(NavigationParameterNameBase.SystemId)) return;
                // The SystemId parameter is taken as the plot id. PlotId and IsEditable are both
                // set from this navigation's parameters before ReloadViewModels is called.
                PlotId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);
                IsEditable = parameters.GetIsEditable();
                ReloadViewModels();
            });
        }
    }
}
