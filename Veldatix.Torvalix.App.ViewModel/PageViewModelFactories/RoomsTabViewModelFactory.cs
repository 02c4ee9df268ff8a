/*
 * Creates the rooms tab view model for a plot from injected room and plot repositories and a room
 * view model factory, plus the navigation service, plot id and editability given on each call.
 */
using System;
using Veldatix.Base.App.ViewModel.Other;
using Prism.Navigation;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModelFactories
{
    public class RoomsTabViewModelFactory
        : IRoomsTabViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IRoomRepository _roomRepository;
        private readonly IPlotRepository _plotRepository;
        private readonly IRoomViewModelFactory _roomViewModelFactory;

        public RoomsTabViewModelFactory(IViewModelEssentials viewModelEssentials,
            IRoomRepository roomRepository,
            IPlotRepository plotRepository,
            IRoomViewModelFactory roomViewModelFactory
        )
        {
            _viewModelEssentials = viewModelEssentials;
            _roomRepository = roomRepository;
            _plotRepository = plotRepository;
            _roomViewModelFactory = roomViewModelFactory;
        }

        /// <summary>
        /// The plot id, which may be null, and isEditable are forwarded after the injected
        /// dependencies without checks. Each call builds a new instance.
        /// </summary>
        public RoomsTabViewModel GetRoomsTabViewModel(INavigationService navigationService, Guid? projectId, Guid? plotId, bool isEditable)
        {
            return new RoomsTabViewModel(_viewModelEssentials, navigationService, _roomRepository, _plotRepository, _roomViewModelFactory, plotId, isEditable);
        }
    }
}
