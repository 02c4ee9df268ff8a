/*
 * Room list for a plot whose id and editability are passed to the constructor rather than read
 * from navigation parameters. Both are assigned before the first ReloadViewModels call, because
 * the base reads them while building the list.
 */
using System;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class RoomsTabViewModel : RoomsPageViewModelBase
    {
        public RoomsTabViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService,
            IRoomRepository roomRepository, IPlotRepository plotRepository, IRoomViewModelFactory roomViewModelFactory,
            Guid? plotId, bool isEditable)
            : base(viewModelEssentials, navigationService, roomRepository, plotRepository, roomViewModelFactory)
        {
            PlotId = plotId;
            IsEditable = isEditable;
            ReloadViewModels();
        }
    }
}
