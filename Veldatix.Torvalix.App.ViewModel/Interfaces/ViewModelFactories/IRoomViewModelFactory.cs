/*
 * Contract for wrapping a Room in its view model, with a nullable plot id passed alongside the
 * room and an editability flag.
 */
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories
{
    public interface IRoomViewModelFactory
    {
        RoomViewModel GetRoomViewModel(Room room, INavigationService navigationService, Guid? plotId, bool isEditable);
    }
}
