/*
 * Builds a searchable list of room view models for the house model of the selected plot, with a
 * "none" entry added at the end, and opens the signature page for that plot. ReloadViewModels
 * drives the list. It looks up the plot from PlotId, loads the rooms that share the plot's house
 * model id, filters them by SearchFilter, wraps each through the room view model factory and
 * replaces RoomViewModels in one reset. Subclasses must set PlotId and IsEditable before the first
 * reload. After that, changing the search text or coming back to the page by back navigation
 * rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Commands;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public abstract class RoomsPageViewModelBase : ComparableOverviewViewModelBase<RoomViewModel>, INavigatedAware
    {
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        protected readonly INavigationService NavigationService;
        /// <summary>
        /// Read on every reload and passed to each room view model and to the signature page. When
        /// the plot lookup fails, the list ends up fully empty, with no "none" entry either.
        /// </summary>
        protected Guid? PlotId;
        private readonly IRoomRepository _roomRepository;
        private readonly IPlotRepository _plotRepository;
        private readonly IRoomViewModelFactory _roomViewModelFactory;
        private string _searchFilter;
        private string _searchPlaceholder;

        public RangeObservableCollection<RoomViewModel> RoomViewModels { get; } = new RangeObservableCollection<RoomViewModel>();

        protected RoomsPageViewModelBase(IViewModelEssentials viewModelEssentials, INavigationService navigationService,
            IRoomRepository roomRepository, IPlotRepository plotRepository, IRoomViewModelFactory roomViewModelFactory)
        {
            Essentials = viewModelEssentials;
            NavigationService = navigationService;

            _roomRepository = roomRepository;
            _plotRepository = plotRepository;
            _roomViewModelFactory = roomViewModelFactory;

            NavigateToSignatureCommand = viewModelEssentials.CommandFactory.CreateCommand(navigateToSignature);

            SearchPlaceholder = _res.msgSearchRooms;
        }

        public DelegateCommand NavigateToSignatureCommand { get; }

        public string SearchFilter
        {
            get { return _searchFilter; }
            set
            {
                // The value is stored before the empty check so that the check and filterRooms
                // both see the new text. The reload below runs on every assignment, even when the
                // text is unchanged.
                SetProperty(ref _searchFilter, value);

                // Clearing the search restores the default placeholder text.
                if (string.IsNullOrEmpty(_searchFilter))
                {
                    SearchPlaceholder = _res.msgSearchRooms;
                }

                ReloadViewModels();
            }
        }

        public string SearchPlaceholder
        {
            get { return _searchPlaceholder; }
            set { SetProperty(ref _searchPlaceholder, value); }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only back navigation triggers a reload here; the first load is left to the subclass.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                ReloadViewModels();
            }
        }

        protected IViewModelEssentials Essentials { get; }

        protected void ReloadViewModels()
        {
            // Starts as an empty list so the filter and the loop below still work when there is no
            // plot.
            IEnumerable<Room> rooms = new List<Room>();

            var hasPlot = _plotRepository.TryGetById(PlotId, out var plot);
            if (hasPlot)
            {
                // Rooms belong to a house model, not to the plot, so every plot with the same
                // house model sees the same rooms.
                rooms = _roomRepository.FindSet(x => x.HouseModelId == plot.HouseModelId);
            }

            rooms = filterRooms(rooms);

            var roomViewModels = new List<RoomViewModel>();
            foreach (var room in rooms)
            {
                roomViewModels.Add(_roomViewModelFactory.GetRoomViewModel(room, NavigationService, PlotId, IsEditable));
            }

            if (hasPlot)
            {
                // The "none" entry has a null SystemId and is appended after filtering. It
                // therefore always shows as the last item, whatever the search text.
                var noRoom = new Room
                {
                    SystemId = null,
                    ProjectId = plot.ProjectId,
                    Code = string.Empty,
                    Description = _res.NoneOption
                };
                roomViewModels.Add(_roomViewModelFactory.GetRoomViewModel(noRoom, NavigationService, PlotId, IsEditable));
            }

            // The whole content is swapped in one call instead of being edited item by item.
            RoomViewModels.ResetCollection(roomViewModels);
        }

        private IEnumerable<Room> filterRooms(IEnumerable<Room> rooms)
        {
            if (string.IsNullOrEmpty(SearchFilter))
            {
                return rooms;
            }

            // Both sides are lower-cased, so the match ignores case. For example, "kit" matches
            // the code "KIT-01" or the description "Kitchen"; a room matches when either field
            // contains the text.
            var filterInLowerCase = SearchFilter.ToLower();

            return rooms.Where(x => containsFilter(x.Code, filterInLowerCase) || containsFilter(x.Description, filterInLowerCase));
        }

        private bool containsFilter(string value, string filter)
        {
            // A null or empty code or description never matches a non-empty filter.
            return !string.IsNullOrEmpty(value) && value.ToLower().Contains(filter);
        }

        private void navigateToSignature()
        {
            // The signature page receives the plot id under the generic SystemId key, together
            // with the current editability.
            var parameters = new NavigationParameters()
                .Add(NavigationParameterNameBase.SystemId, PlotId)
                .Add(NavigationParameterNameBase.IsEditable, IsEditable);

            // On tablets the request is published as a TabletGoForwardRequested event carrying the
            // page name and parameters, for a subscriber to carry out. On other devices this view
            // model navigates directly.
            if (AppDevice.IsTablet())
            {
                var navigationInfo = new Interface.Messages.NavigationInfo
                {
                    UiExperience = UiExperience.SignaturePage.ToString(),
                    Parameters = parameters
                };
                Essentials.EventAggregator.GetEvent<Interface.Messages.TabletGoForwardRequested>().Publish(navigationInfo);
            }
            else
            {
                NavigationService.NavigateAsync(UiExperience.SignaturePage.ToString(), parameters);
            }
        }
    }
}
