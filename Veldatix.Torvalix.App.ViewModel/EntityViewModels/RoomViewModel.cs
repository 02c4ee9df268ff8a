/*
 * Wraps a room of a given plot, showing how many distinct settlement lines belong to that plot and
 * room, and opens their settlement lines page. On navigation it passes title, plot and edit
 * rights; on a tablet it instead publishes a forward request carrying those parameters plus the
 * room's system id, and skips the base navigation.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Other;
using Prism.Navigation;
using Veldatix.Base.App.Service.Other;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class RoomViewModel : ComparableEntityViewModelBase<Room, RoomViewModel>
    {
        private readonly ISettlementLineRepository _settlementLineRepository;
        private readonly Guid? _plotId;
        private int _noOfSettlementLines;

        public RoomViewModel(Room entity, IViewModelEssentials viewModelEssentials, INavigationService navigationService, IRoomRepository roomRepository, ISettlementLineRepository settlementLineRepository, Guid? plotId, bool isEditable) : base(entity, viewModelEssentials, navigationService, roomRepository, UiExperience.SettlementLinesPage.ToString(), null, isEditable)
        {
            _settlementLineRepository = settlementLineRepository;
            _plotId = plotId;
            // Runs after the repository and plot id are assigned, since the query depends on both.
            NoOfSettlementLines = getNoOfSettlementLines();
        }

        public int NoOfSettlementLines
        {
            get => _noOfSettlementLines;
            set => SetProperty(ref _noOfSettlementLines, value);
        }

        protected override Task NavigateToDetails()
        {
            NavigateToDetailsParameters
                .Add(NavigationParameterNameBase.Title, Entity.Description)
                .Add(NavigationParameterName.Plot, _plotId)
                .Add(NavigationParameterNameBase.IsEditable, IsEditable);

            if (AppDevice.IsTablet())
            {
                NavigateToDetailsParameters.Add(NavigationParameterNameBase.SystemId, Entity.SystemId);

                Essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(new NavigationInfo
                {
                    UiExperience = UiExperience.SettlementLinesPage.ToString(),
                    Parameters = NavigateToDetailsParameters
                });

                // Returns an already completed task, so callers awaiting navigation continue at
                // once on tablets.
                return Task.FromResult(true);
            }

            return base.NavigateToDetails();
        }

        private int getNoOfSettlementLines()
        {
            // Lines are filtered by both plot and room, then duplicates as judged by
            // SettlementLineComparer are counted once; for example five matching lines with two
            // equal by that comparer count as four.
            return _settlementLineRepository.FindSet(x => x.PlotId == _plotId && x.RoomId == Entity.SystemId).Distinct(new SettlementLineComparer()).Count();
        }
    }
}
