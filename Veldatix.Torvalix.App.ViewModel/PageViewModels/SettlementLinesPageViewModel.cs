/*
 * Shows the settlement lines of one room on one plot and lets the user add lines by picking
 * settlement quantities. Initialize reads the room id, plot id and title, loads the plot and then
 * its project, and builds the list. OnNavigatedTo inserts lines for quantity ids returned by the
 * picker popup and reloads; it also reloads on back navigation. The phase and status shown per
 * line come either from the line or from the plot, depending on the project's recording basis. A
 * breadcrumb is pushed when a title is given and removed when the page is left by back navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Pickers;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class SettlementLinesPageViewModel : ComparableOverviewViewModelBase<SettlementLineViewModel>, IInitialize, INavigatedAware
    {
        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly ISettlementLineRepository _settlementLineRepository;
        private readonly ISettlementQuantityRepository _settlementQuantityRepository;
        private readonly IProjectRepository _projectRepository;
        private readonly IPlotRepository _plotRepository;
        private readonly ISettlementLineViewModelFactory _settlementLineViewModelFactory;
        private readonly IBreadcrumbService _breadcrumbService;
        private string _title;
        private Project _project;
        private Plot _plot;
        private Guid? _roomId;
        /// <summary>
        /// Id returned when the title is pushed as a breadcrumb; it stays Guid.Empty when no title
        /// parameter was given.
        /// </summary>
        private Guid _breadcrumbId;

        public RangeObservableCollection<SettlementLineViewModel> SettlementLineViewModels { get; } = new RangeObservableCollection<SettlementLineViewModel>();

        public SettlementLinesPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService,
            ISettlementLineRepository settlementLineRepository, ISettlementQuantityRepository settlementQuantityRepository,
            IProjectRepository projectRepository, IPlotRepository plotRepository, ISettlementLineViewModelFactory settlementLineViewModelFactory,
            IBreadcrumbService breadcrumbService)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _settlementLineRepository = settlementLineRepository;
            _settlementQuantityRepository = settlementQuantityRepository;
            _plotRepository = plotRepository;
            _projectRepository = projectRepository;
            _settlementLineViewModelFactory = settlementLineViewModelFactory;
            _breadcrumbService = breadcrumbService;

            AddCommand = viewModelEssentials.CommandFactory.CreateCommand(pickSettlementQuantities);

            // Fixed at construction; the runtime platform is not checked again later.
            IsUwp = viewModelEssentials.DeviceService.RuntimePlatform == RuntimePlatform.UWP;
        }

        public DelegateCommand AddCommand { get; }

        public string Title
        {
            get { return _title; }
            private set { SetProperty(ref _title, value); }
        }

        public bool IsUwp { get; }

        public void Initialize(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without a room id in SystemId nothing is loaded, and plot, project and the list
                // stay unset.
                if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                {
                    return;
                }

                if (parameters.ContainsKey(NavigationParameterNameBase.Title))
                {
                    var title = parameters.GetValue<string>(NavigationParameterNameBase.Title);
                    setTitle(title);
                }

                // The plot id travels under its own Plot key, while the room id uses the generic
                // SystemId key. The plot must be loaded first because the project id is read from
                // it.
                var plotId = parameters.GetValue<Guid?>(NavigationParameterName.Plot);
                _roomId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);

                _plot = _plotRepository.GetById(plotId);
                _project = _projectRepository.GetById(_plot.ProjectId);
                IsEditable = parameters.GetIsEditable();

                reloadViewModels();
            });
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // The breadcrumb is removed only when this page is left by going back; forward
            // navigation keeps it in the path.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                _breadcrumbService.Remove(_breadcrumbId);
            }
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                var reload = false;

                // The picker returns the chosen quantity ids under the key named after
                // ItemPickedMessage.SettlementQuantities. New lines are inserted before the reload
                // so they appear in the rebuilt list.
                if (parameters.TryGetValue(ItemPickedMessage.SettlementQuantities.ToString(), out IEnumerable<Guid?> settlementQuantityIds))
                {
                    addSettlementLines(settlementQuantityIds);

                    reload = true;
                }

                if (parameters.GetNavigationMode() == NavigationMode.Back)
                {
                    reload = true;
                }

                if (reload)
                {
                    reloadViewModels();
                }
            });
        }

        /// <summary>
        /// The breadcrumb service returns both an id for later removal and the full path text,
        /// which becomes the page title.
        /// </summary>
        private void setTitle(string title)
        {
            (_breadcrumbId, Title) = _breadcrumbService.PushAndGetPath(GetType().Name, title);
        }

        private void reloadViewModels()
        {
            // Lines are selected by plot and room, and duplicates are removed with
            // SettlementLineComparer before view models are built.
            var settlementLines = _settlementLineRepository
                .FindSet(x => x.PlotId == _plot.SystemId && x.RoomId == _roomId)
                .Distinct(new SettlementLineComparer()).ToList();

            var viewModels = new List<SettlementLineViewModel>();
            foreach (var settlementLine in settlementLines)
            {
                viewModels.Add(getViewModel(settlementLine));
            }

            SettlementLineViewModels.ResetCollection(viewModels);
        }

        private SettlementLineViewModel getViewModel(SettlementLine settlementLine)
        {
            // When the project records per settlement line, each line shows its own phase and
            // status; otherwise every line shows the plot's values. For example, a plot-based
            // project whose plot status is NotStarted passes true for every line.
            var phase = _project.RecordingProcessBasedOn == RecordingProcessBasedOnType.SettlementLine
                ? settlementLine.Phase
                : _plot.MaintenanceAndRenovationPhase;

            var status = _project.RecordingProcessBasedOn == RecordingProcessBasedOnType.SettlementLine
                ? settlementLine.Status
                : _plot.MaintenanceAndRenovationStatus;

            return _settlementLineViewModelFactory.GetSettlementLineViewModel(settlementLine, _project, _navigationService,
                phase, status == MaintenanceAndRenovationStatusType.NotStarted);
        }

        private void pickSettlementQuantities()
        {
            // The picker popup receives the plot's house model id and the current room id.
            var parameters = new NavigationParameters()
                .Add(NavigationParameterName.HouseModel, _plot.HouseModelId)
                .Add(NavigationParameterName.Room, _roomId);

            _navigationService.NavigateAsync(UiExperience.SettlementQuantitiesPickerPopup.ToString(), parameters);
        }

        private void addSettlementLines(IEnumerable<Guid?> settlementQuantityIds)
        {
            foreach (var settlementQuantityId in settlementQuantityIds)
            {
                // The existence check looks at the plot only, not the room. A quantity that
                // already has a line anywhere on this plot is skipped, even in another room.
                if (_settlementLineRepository.Exists(x => x.PlotId == _plot.SystemId && x.SettlementQuantityId == settlementQuantityId))
                {
                    continue;
                }

                var settlementQuantity = _settlementQuantityRepository.GetById(settlementQuantityId);

                // One new id serves as both SystemId and BaseLineId, so a new line is its own base
                // line.
                var guid = Guid.NewGuid();

                // Quantities start as null and the recording date as today. Description and unit
                // of measure are copied from the picked settlement quantity.
                var settlementLine = new SettlementLine
                {
                    SystemId = guid,
                    BaseLineId = guid,
                    ProjectId = _plot.ProjectId,
                    LineNo = null,

                    PlotId = _plot.SystemId,
                    RoomId = _roomId,

                    SettlementQuantityId = settlementQuantityId,

                    Description = settlementQuantity.Description,
                    RecordingDate = DateTime.Today,

                    PreRecordingQuantity = null,
                    RecordingQuantity = null,
                    ProductionRecordingQuantity = null,

                    UnitOfMeasureCode = settlementQuantity.UnitOfMeasureCode,
                };

                _settlementLineRepository.Insert(settlementLine, InsertOptions.StoreAsUnmodified);
            }
        }
    }
}
