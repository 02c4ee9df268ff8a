/*
 * Builds the list of a project's plots, grouped by block number and narrowed by saved filters and
 * a search text, and on tablets keeps a selected plot and a breadcrumb title in step with it.
 * Initialize loads the project from the navigation parameters. Each navigation to the page and
 * each change of the search text runs reloadViewModels, which reads the project's plots, filters
 * them and rebuilds one group per block. On tablets the filter popup is opened through an event,
 * and a FilterUpdated event reloads and reselects. That event is subscribed only while the page is
 * showing. The plot view models call updateTabletTitle to push or update this page's breadcrumb.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Commands;
using Prism.Navigation;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class PlotsPageViewModel : ComparableOverviewViewModelBase<PlotViewModel>, IInitialize, INavigatedAware,
        IPageAppearanceAware
    {
        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IPlotRepository _plotRepository;
        private readonly IProjectRepository _projectRepository;
        private readonly IHouseModelRepository _houseModelRepository;
        private readonly IUserSettingsRepository _userSettingsRepository;
        private readonly IPlotViewModelFactory _plotViewModelFactory;
        private readonly IPlotFilterService _plotFilterService;
        private readonly IBreadcrumbService _breadcrumbService;
        private readonly IEventSubscriber _eventSubscriber;
        /// <summary>
        /// Read by filterPlots on every reload, so changing it through SearchFilter immediately
        /// narrows the list.
        /// </summary>
        private string _searchFilter;
        private string _searchPlaceholder;
        private PlotViewModel _selectedViewModel;
        private string _filterText;
        private bool _isFilterTextEnabled;
        private string _titleTablet;
        /// <summary>
        /// Must be set before any reload, because reloadViewModels, filterPlots and getViewModel
        /// all read it. It is assigned only when the navigation parameters carry a project, and
        /// each reload fetches it again from the repository.
        /// </summary>
        private Project _project;
        private UserSettings _userSettings;
        /// <summary>
        /// While true, setSelectedViewModel does nothing, so a reload does not move the selection
        /// or open details. Only the FilterUpdated handler sets it back to false.
        /// </summary>
        private bool _isFilterPopupOpen;
        /// <summary>
        /// Guid.Empty until the first title update pushes a breadcrumb. After that, updates reuse
        /// this id, and it is used to remove the entry on back navigation.
        /// </summary>
        private Guid _breadcrumbId;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        /// <summary>
        /// Holds one group per distinct block number. Each reload replaces the whole content
        /// through ResetCollection.
        /// </summary>
        public RangeObservableCollection<PlotViewModelGroup> PlotViewModelGroups { get; } = new RangeObservableCollection<PlotViewModelGroup>();

        public DelegateCommand FilterCommand { get; }

        public string SearchFilter
        {
            get => _searchFilter;
            set
            {
                // The reload below runs on every assignment, even when the value is unchanged,
                // because the result of SetProperty is not checked.
                SetProperty(ref _searchFilter, value);
                if (string.IsNullOrEmpty(_searchFilter))
                {
                    // Clearing the search restores the default placeholder text.
                    SearchPlaceholder = _res.msgSearchPlots;
                }
                reloadViewModels();
            }
        }

        public string SearchPlaceholder
        {
            get => _searchPlaceholder;
            set => SetProperty(ref _searchPlaceholder, value);
        }

        public PlotViewModel SelectedViewModel
        {
            get => _selectedViewModel;
            set => SetProperty(ref _selectedViewModel, value);
        }

        public string FilterText
        {
            get => _filterText;
            set => SetProperty(ref _filterText, value);
        }

        public bool IsFilterTextEnabled
        {
            get => _isFilterTextEnabled;
            set => SetProperty(ref _isFilterTextEnabled, value);
        }

        public string TitleTablet
        {
            get => _titleTablet;
            set => SetProperty(ref _titleTablet, value);
        }

        public PlotsPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService,
            IPlotRepository plotRepository, IProjectRepository projectRepository,
            IHouseModelRepository houseModelRepository, IUserSettingsRepository userSettingsRepository,
            IPlotViewModelFactory plotViewModelFactory, IPlotFilterService plotFilterService,
            IBreadcrumbService breadcrumbService, IEventSubscriber eventSubscriber)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _plotRepository = plotRepository;
            _projectRepository = projectRepository;
            _houseModelRepository = houseModelRepository;
            _userSettingsRepository = userSettingsRepository;
            _plotViewModelFactory = plotViewModelFactory;
            _plotFilterService = plotFilterService;
            _breadcrumbService = breadcrumbService;
            _eventSubscriber = eventSubscriber;
            // Opens the plot filter, as a tablet event or as a page navigation depending on the
            // device.
            FilterCommand = viewModelEssentials.CommandFactory.CreateCommand(openFilterPopup);
            SearchPlaceholder = _res.msgSearchPlots;
        }

        public void Initialize(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without a project parameter _project stays unset, and later reloads depend on
                // it.
                if (!parameters.ContainsKey(NavigationParameterName.Project))
                {
                    return;
                }
                var projectId = parameters.GetValue<Guid?>(NavigationParameterName.Project);
                _project = _projectRepository.GetById(projectId);
            });
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            var navigationMode = parameters.GetNavigationMode();
            // The breadcrumb is dropped only when leaving the page backwards on a tablet. Forward
            // navigation, such as to plot details, keeps it so the path can continue.
            if (AppDevice.IsTablet() && navigationMode == NavigationMode.Back)
            {
                _breadcrumbService.Remove(_breadcrumbId);
            }
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Reloading must come first, because setSelectedViewModel picks from the freshly
                // built groups.
                reloadViewModels();
                setSelectedViewModel();
            });
        }

        public void OnPageAppearing()
        {
            subscribeToEvents();
        }

        public void OnPageDisappearing()
        {
            unsubscribeFromEvents();
        }

        /// <summary>
        /// Returns null on phones. On tablets with no plots, it returns a read-only view model for
        /// a new blank plot of this project, so the details area still has something to show.
        /// Otherwise it returns the first plot of the first group.
        /// </summary>
        private PlotViewModel getViewModelToFocus()
        {
            if (!AppDevice.IsTablet())
            {
                return null;
            }

            if (!PlotViewModelGroups.Any())
            {
                // The plot gets a fresh id and is built here rather than read from the repository.
                var plot = new Plot
                {
                    SystemId = Guid.NewGuid(),
                    ProjectId = _project.SystemId
                };
                var viewModel = getViewModel(plot);
                // Every view model comes from getViewModel as editable, so the blank placeholder
                // is switched off afterwards.
                viewModel.IsEditable = false;
                return viewModel;
            }
            var firstGroup = PlotViewModelGroups.FirstOrDefault();
            if (firstGroup == null)
            {
                return null;
            }
            return firstGroup.First();
        }

        private void reloadViewModels()
        {
            var viewModelGroups = new List<PlotViewModelGroup>();
            // Only plots whose ProjectId matches the current project are considered.
            var rawPlots = _plotRepository.FindSet(x => x.ProjectId == _project.SystemId);
            var plots = filterPlots(rawPlots).ToList();
            // GroupBy keeps the order in which each block number first appears. For example,
            // blocks A, B, A give group A with two plots, then group B with one. A null or empty
            // block number forms its own group, shown with the none label.
            foreach (var groupedPlot in plots.GroupBy(x => x.BlockNo))
            {
                var plotViewModelGroup = getPlotViewModelGroup(groupedPlot.Key);
                foreach (var plot in groupedPlot)
                {
                    var plotViewModel = getViewModel(plot);
                    // Each group is kept sorted by inserting every view model at the index the
                    // base class computes, rather than appending it.
                    addViewModelAtRightPosition(plotViewModel, plotViewModelGroup);
                }
                viewModelGroups.Add(plotViewModelGroup);
            }
            PlotViewModelGroups.ResetCollection(viewModelGroups);
        }
        /// <summary>
        /// Applies the saved filters one after another, so a plot must pass all of them. An empty
        /// filter list leaves its criterion unrestricted. As a side effect it refreshes the
        /// settings and the project, and updates FilterText and IsFilterTextEnabled.
        /// </summary>
        private IEnumerable<Plot> filterPlots(IEnumerable<Plot> plots)
        {
            // This reads the project again, so filter choices saved by the filter popup take
            // effect on the next reload.
            getUserSettings();
            var (isActive, text) = _plotFilterService.GetFilterTextFromUserSetting(_userSettings, _project);
            IsFilterTextEnabled = isActive;
            FilterText = text;
            var plotFilterPhases = _userSettings.GetPlotFilterMaintenanceAndRenovationPhases();
            if (!plotFilterPhases.IsNullOrEmpty())
            {
                plots = plots.Where(x => plotFilterPhases.Contains(x.MaintenanceAndRenovationPhase));
            }
            var plotFilterStatuses = _userSettings.GetPlotFilterMaintenanceAndRenovationStatuses();
            if (!plotFilterStatuses.IsNullOrEmpty())
            {
                plots = plots.Where(x => plotFilterStatuses.Contains(x.MaintenanceAndRenovationStatus));
            }

            // House model ids that no longer resolve are dropped. If none resolve, this filter is
            // skipped entirely. For example, ids X (deleted) and Y restrict to Y, while X alone
            // lets every plot through.
            var rawHouseModelIds = _project.GetPlotFilterHouseModels();
            if (!rawHouseModelIds.IsNullOrEmpty())
            {
                var houseModelIds = new List<Guid?>();
                foreach (var hmId in rawHouseModelIds)
                {
                    if (_houseModelRepository.TryGetById(hmId, out _))
                    {
                        houseModelIds.Add(hmId);
                    }
                }
                if (!houseModelIds.IsNullOrEmpty())
                {
                    plots = plots.Where(x => houseModelIds.Contains(x.HouseModelId));
                }
            }

            // This filter stores plot ids, not block numbers. Each id that resolves contributes
            // that plot's BlockNo, so one chosen plot lets in every plot of its block.
            var rawBlockIds = _project.GetPlotFilterBlockNos();
            if (!rawBlockIds.IsNullOrEmpty())
            {
                List<string> blockNos = new List<string>();
                foreach (var id in rawBlockIds)
                {
                    if (_plotRepository.TryGetById(id, out var plot))
                    {
                        blockNos.Add(plot.BlockNo);
                    }
                }
                if (!blockNos.IsNullOrEmpty())
                {
                    plots = plots.Where(x => blockNos.Contains(x.BlockNo));
                }
            }

            // The search text is applied last, after all saved filters.
            if (string.IsNullOrEmpty(SearchFilter))
            {
                return plots;
            }
            // Matching is a case-insensitive substring test on the plot number or the address. For
            // example, "12" matches number "A12" or address "Street 120".
            var filterInLowerCase = SearchFilter.ToLower();
            return plots.Where(x => containsFilter(x.No, filterInLowerCase) || containsFilter(x.Address, filterInLowerCase));
        }
        private PlotViewModelGroup getPlotViewModelGroup(string blockNo)
        {
            // The block number serves as both key and display name. The group shows the none
            // option when the block number is empty.
            return new PlotViewModelGroup(blockNo, blockNo);
        }
        private PlotViewModel getViewModel(Plot plot)
        {
            // Passing updateTabletTitle lets each plot view model set this page's breadcrumb
            // title.
            return _plotViewModelFactory.GetPlotViewModel(plot, _navigationService,
                _project.MaintenanceAndRenovation, isEditable: true, updateTabletTitle);
        }

        private void addViewModelAtRightPosition(PlotViewModel viewModel, PlotViewModelGroup viewModelGroup)
        {
            var insertIndex = GetInsertIndex(viewModel, viewModelGroup);
            viewModelGroup.Insert(insertIndex, viewModel);
        }

        private bool containsFilter(string value, string filter)
        {
            // A null or empty field never matches, even for a short search text.
            return !string.IsNullOrEmpty(value) && value.ToLower().Contains(filter);
        }

        private void openFilterPopup()
        {
            var nextUiExperience = UiExperience.PlotFilterPopupPage.ToString();
            var parameters = new NavigationParameters()
                .Add(NavigationParameterName.Project, _project.SystemId);
            // On a tablet the page does not navigate itself. It publishes a forward request
            // carrying the popup page and the project id, and marks the popup as open so later
            // reloads keep the current selection.
            if (AppDevice.IsTablet())
            {
                _isFilterPopupOpen = true;
                _essentials.EventAggregator.GetEvent<TabletGoForwardRequested>()
                    .Publish(new NavigationInfo { UiExperience = nextUiExperience, Parameters = parameters });
            }
            else
            {
                // The navigation task is not awaited.
                _navigationService.NavigateAsync(nextUiExperience, parameters);
            }
        }

        private void getUserSettings()
        {
            // The first stored settings record is used. When none exists, default settings are
            // used.
            _userSettings = _userSettingsRepository.FindAll().FirstOrDefault() ?? new UserSettings();
            _project = _projectRepository.GetById(_project.SystemId);
        }

        /// <summary>
        /// The first call pushes a breadcrumb named after this class and keeps its id. Later calls
        /// update that same entry. TitleTablet receives the full path either way.
        /// </summary>
        private void updateTabletTitle(string title)
        {
            if (!AppDevice.IsTablet())
            {
                return;
            }

            if (_breadcrumbId == Guid.Empty)
            {
                (_breadcrumbId, TitleTablet) = _breadcrumbService.PushAndGetPath(GetType().Name, title);
            }
            else
            {
                TitleTablet = _breadcrumbService.UpdateAndGetPath(_breadcrumbId, title);
            }
        }

        private void navigateToDetails(PlotViewModel viewModel)
        {
            if (!AppDevice.IsTablet())
            {
                return;
            }
            viewModel.NavigateToDetailsCommand.Execute();
        }

        private void setSelectedViewModel()
        {
            // Selection and automatic opening of details happen only on tablets, and not while the
            // filter popup is open.
            if (!AppDevice.IsTablet() || _isFilterPopupOpen)
            {
                return;
            }
            SelectedViewModel = getViewModelToFocus();
            navigateToDetails(SelectedViewModel);
        }

        private void subscribeToEvents()
        {
            if (!AppDevice.IsTablet())
            {
                return;
            }
            // After the filter is saved, the popup flag is cleared, the list is rebuilt with the
            // new filter and the first plot is selected again.
            _eventSubscriber.SubscribeToEvent<FilterUpdated>(() =>
            {
                _isFilterPopupOpen = false;
                reloadViewModels();
                setSelectedViewModel();
            });
        }

        private void unsubscribeFromEvents()
        {
            // Runs on every device, although only tablets subscribe.
            _eventSubscriber.UnsubscribeFromEvent<FilterUpdated>();
        }

        /// <summary>
        /// A sorted group of plot view models for one block, with a key and a display name.
        /// </summary>
        public class PlotViewModelGroup : RangeObservableCollection<PlotViewModel>
        {
            public PlotViewModelGroup(string key, string name)
            {
                Key = key;
                Name = name.IsNullOrEmpty() ? EmbeddedResources.Instance.NoneOption : name;
            }

            public string Key { get; }
            public string Name { get; }
        }
    }
}
