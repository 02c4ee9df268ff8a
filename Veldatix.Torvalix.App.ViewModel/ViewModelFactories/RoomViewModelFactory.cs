/*
 * Creates a RoomViewModel for one room, passing along the injected shared services, the room
 * repository and the settlement-line repository the view model needs. The caller adds the
 * navigation service, an optional plot id and whether the room is editable. Nothing is queried
 * here.
 */
using System;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class RoomViewModelFactory : IRoomViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IRoomRepository _roomRepository;
        private readonly ISettlementLineRepository _settlementLineRepository;

        public RoomViewModelFactory(
            IViewModelEssentials viewModelEssentials,
            IRoomRepository roomRepository,
            ISettlementLineRepository settlementLineRepository)
        {
            _viewModelEssentials = viewModelEssentials;
            _roomRepository = roomRepository;
            _settlementLineRepository = settlementLineRepository;
        }

        /// <summary>
        /// plotId may be null and is forwarded unchanged, like isEditable.
        /// </summary>
        public RoomViewModel GetRoomViewModel(Room room, INavigationService navigationService, Guid? plotId, bool isEditable)
        {
            return new RoomViewModel(room, _viewModelEssentials, navigationService, _roomRepository, _settlementLineRepository, plotId, isEditable);
        }
    }
}
