/*
 * Drives the tabbed details page for one plot. Initialize reads the project id, plot id, editable
 * flag and optional title from the navigation parameters. It then builds each tab's view model
 * through its own factory and finally publishes AddPlotTabsRequest with the project's
 * MaintenanceAndRenovation value. On non-tablet devices the title comes from the breadcrumb
 * service. Pushing the title there returns an id, which is kept and passed to Remove when the page
 * is left by back navigation. On tablets all breadcrumb handling is skipped.
 */
using System;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Base.App.Service.Other;
using Veldatix.Torvalix.App.Service.Other;
using Prism.Mvvm;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class PlotDetailsTabbedPageViewModel : BindableBase, IInitialize, INavigatedAware
    {
        /// <summary>
        /// Localized strings; the Issues caption is handed to the issues tab.
        /// </summary>
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IPlotRepository _plotRepository;
        private readonly IProjectRepository _projectRepository;
        private readonly IPlotDocumentsTabViewModelFactory _plotDocumentsTabViewModelFactory;
        private readonly IPlotCommentsTabViewModelFactory _plotCommentsTabViewModelFactory;
        private readonly IChecklistCopiesTabViewModelFactory _checklistCopiesTabViewModelFactory;
        private readonly IIssuesTabViewModelFactory _issuesTabViewModelFactory;
        private readonly IRoomsTabViewModelFactory _roomsTabViewModelFactory;
        private readonly IExtensionLinesTabViewModelFactory _extensionLinesTabViewModelFactory;
        private readonly IMoreTabViewModelFactory _moreTabViewModelFactory;
        private readonly IBreadcrumbService _breadcrumbService;
        private string _title;
        private PlotDocumentsTabViewModel _plotDocumentsTabViewModel;
        private PlotCommentsTabViewModel _plotCommentsTabViewModel;
        private ChecklistCopiesTabViewModel _checklistCopiesTabViewModel;
        private IssuesTabViewModel _issuesTabViewModel;
        private RoomsTabViewModel _roomsTabViewModel;
        private ExtensionLinesTabViewModel _extensionLinesTabViewModel;
        private MoreTabViewModel _moreTabViewModel;
        /// <summary>
        /// Holds the id returned by PushAndGetPath. When no entry was pushed it stays
        /// default(Guid), and that value is what OnNavigatedFrom passes to Remove.
        /// </summary>
        private Guid _breadcrumbId;

        public PlotDetailsTabbedPageViewModel(IViewModelEssentials viewModelEssentials, 
            INavigationService navigationService,
            IPlotRepository plotRepository, 
            IProjectRepository projectRepository,
            IPlotDocumentsTabViewModelFactory plotDocumentsTabViewModelFactory,
            IPlotCommentsTabViewModelFactory plotCommentsTabViewModelFactory,
            IChecklistCopiesTabViewModelFactory checklistCopiesTabViewModelFactory,
            IIssuesTabViewModelFactory issuesTabViewModelFactory,
            IRoomsTabViewModelFactory roomsTabViewModelFactory,
            IExtensionLinesTabViewModelFactory extensionLinesTabViewModelFactory,
            IMoreTabViewModelFactory moreTabViewModelFactory,
            IBreadcrumbService breadcrumbService)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _plotRepository = plotRepository;
            _projectRepository = projectRepository;
            _plotDocumentsTabViewModelFactory = plotDocumentsTabViewModelFactory;
            _plotCommentsTabViewModelFactory = plotCommentsTabViewModelFactory;
            _checklistCopiesTabViewModelFactory = checklistCopiesTabViewModelFactory;
            _issuesTabViewModelFactory = issuesTabViewModelFactory;
            _roomsTabViewModelFactory = roomsTabViewModelFactory;
            _extensionLinesTabViewModelFactory = extensionLinesTabViewModelFactory;
            _moreTabViewModelFactory = moreTabViewModelFactory;
            _breadcrumbService = breadcrumbService;
        }

        /// <summary>
        /// On non-tablet devices this holds the breadcrumb path returned by the service, not the
        /// raw title parameter.
        /// </summary>
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// Each tab property raises change notification, so bound tabs update when Initialize
        /// assigns them.
        /// </summary>
        public PlotDocumentsTabViewModel PlotDocumentsTabViewModel
        {
            get => _plotDocumentsTabViewModel;
            set => SetProperty(ref _plotDocumentsTabViewModel, value);
        }

        public PlotCommentsTabViewModel PlotCommentsTabViewModel
        {
            get => _plotCommentsTabViewModel;
            set => SetProperty(ref _plotCommentsTabViewModel, value);
        }

        public ChecklistCopiesTabViewModel ChecklistCopiesTabViewModel
        {
            get => _checklistCopiesTabViewModel;
            set => SetProperty(ref _checklistCopiesTabViewModel, value);
        }

        public IssuesTabViewModel IssuesTabViewModel
        {
            get => _issuesTabViewModel;
            set => SetProperty(ref _issuesTabViewModel, value);
        }

        public RoomsTabViewModel RoomsTabViewModel
        {
            get => _roomsTabViewModel;
            set => SetProperty(ref _roomsTabViewModel, value);
        }

        public ExtensionLinesTabViewModel ExtensionLinesTabViewModel
        {
            get => _extensionLinesTabViewModel;
            set => SetProperty(ref _extensionLinesTabViewModel, value);
        }

        public MoreTabViewModel MoreTabViewModel
        {
            get => _moreTabViewModel;
            set => SetProperty(ref _moreTabViewModel, value);
        }

        public void Initialize(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without a SystemId no tab view model is built, and every tab property stays
                // null.
                if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                {
                    return;
                }

                // The title is optional, and without it no breadcrumb entry is pushed.
                if (parameters.ContainsKey(NavigationParameterNameBase.Title))
                {
                    setTitle(parameters.GetValue<string>(NavigationParameterNameBase.Title));
                }

                var projectId = parameters.GetValue<Guid?>(NavigationParameterName.Project);
                var plotId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);
                var isEditable = parameters.GetIsEditable();

                // The lookup result is ignored. If the plot is not found, plot stays null and the
                // checklist tab receives null for buyer name and email.
                _plotRepository.TryGetById(plotId, out var plot);
                
                // Every tab receives the same plot id and editable flag, taken once from the
                // parameters.
                PlotDocumentsTabViewModel =
                    _plotDocumentsTabViewModelFactory.GetDocumentsTabViewModel(_navigationService, plotId, isEditable);

                PlotCommentsTabViewModel =
                    _plotCommentsTabViewModelFactory.GetCommentsTabViewModel(plotId, isEditable);
                
                ChecklistCopiesTabViewModel =
                    _checklistCopiesTabViewModelFactory.GetChecklistCopiesTabViewModel(_navigationService, projectId,
                        LinkedToType.PlotReport, plotId, plot?.BuyerName, plot?.BuyerEmail, isEditable);

                IssuesTabViewModel =
                    _issuesTabViewModelFactory.GetIssuesTabViewModel(_navigationService, projectId,
                        LinkedToType.PlotReport, plotId, isEditable, _res.Issues);
                
                RoomsTabViewModel =
                    _roomsTabViewModelFactory.GetRoomsTabViewModel(_navigationService, projectId, plotId, isEditable);
                
                ExtensionLinesTabViewModel =
                    _extensionLinesTabViewModelFactory.GetExtensionLinesTabViewModel(_navigationService, projectId, plotId, isEditable);
                
                // The more tab gets only the plot id and looks the plot up itself.
                MoreTabViewModel =
                    _moreTabViewModelFactory.GetMoreTabViewModel(_navigationService, plotId);

                // This publish comes last, after every tab property is assigned, so subscribers
                // handling the request see the tabs already in place.
                var project = _projectRepository.GetById(projectId);
                _essentials.EventAggregator.GetEvent<AddPlotTabsRequest>().Publish(project.MaintenanceAndRenovation);
            });
        }

        /// <summary>
        /// Tablets return first because setTitle pushes no breadcrumb there. Only back navigation
        /// removes the entry, so forward navigation keeps it as part of the path for deeper pages,
        /// such as the comments page opened from the more tab.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            if (AppDevice.IsTablet())
            {
                return;
            }

            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                _breadcrumbService.Remove(_breadcrumbId);
            }
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// On tablets Title is left unset. Otherwise PushAndGetPath adds an entry keyed by this
        /// type's name and the given title, and it returns a tuple whose id is stored for later
        /// removal and whose path becomes Title.
        /// </summary>
        private void setTitle(string title)
        {
            if (AppDevice.IsTablet())
            {
                return;
            }

            (_breadcrumbId, Title) = _breadcrumbService.PushAndGetPath(GetType().Name, title);
        }
    }
}
