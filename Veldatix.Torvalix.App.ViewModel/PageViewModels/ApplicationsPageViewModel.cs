/*
 * Shows the applications of one project and vendor in sorted order and keeps that list in step
 * with the search text, the saved status filters and app events. Initialize reads the project,
 * vendor and title from navigation parameters. OnNavigatedTo then builds the list and, on tablets,
 * selects an entry and opens its details. Event handlers are registered only while the page is
 * visible, and they patch single entries in place instead of rebuilding the list. The refresh
 * service pulls applications from the replicator, rebuilds the list and then reselects. On
 * tablets, navigation is requested by publishing TabletGoForwardRequested instead of calling the
 * navigation service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using Prism.Events;
using Veldatix.Torvalix.App.Interface.Messages;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ApplicationsPageViewModel : ComparableOverviewViewModelBase<ApplicationViewModel>,
                                             IInitialize,
                                             INavigatedAware,
                                             IPageAppearanceAware
    {
        private readonly IViewModelEssentials                   _essentials;
        private readonly INavigationService                     _navigationService;
        private readonly IProjectRepository                     _projectRepository;
        private readonly IApplicationRepository                 _applicationRepository;
        private readonly IUserSettingsRepository                _userSettingsRepository;
        /// <summary>
        /// Lazy, so the replicator is resolved only when refresh first reads Value.
        /// </summary>
        private readonly Lazy<IAppMainReplicator>               _mainReplicator;
        private readonly IApplicationViewModelFactory           _applicationViewModelFactory;
        private readonly IApplicationFilterService              _applicationFilterService;
        private readonly IBreadcrumbService                     _breadcrumbService;
        private readonly IEventSubscriber                       _eventSubscriber;
        private readonly EmbeddedResources                      _res = EmbeddedResources.Instance;
        
        private string               _searchFilter;
        private string               _searchPlaceholder;
        private ApplicationViewModel _selectedViewModel;
        private string               _filterText;
        private bool                 _isFilterTextEnabled;
        private string               _title;
        /// <summary>
        /// Re-read from the repository on every filtering pass, so filter changes saved elsewhere
        /// take effect on the next reload.
        /// </summary>
        private UserSettings         _userSettings;
        /// <summary>
        /// Looked up in Initialize and null until a Project parameter arrives; reloadViewModels,
        /// refresh and navigateToPurchaseOrders all read it.
        /// </summary>
        private Project              _project;
        private string               _vendorNo;
        /// <summary>
        /// Set when the filter popup is opened on a tablet and cleared only by the FilterUpdated
        /// handler; while it is set, automatic selection is skipped.
        /// </summary>
        private bool                 _isFilterPopupOpen;
        /// <summary>
        /// Id of the breadcrumb pushed by setTitle, used to rename it in updateTitle and to remove
        /// it on back navigation.
        /// </summary>
        private Guid                 _breadcrumbId;

        /// <summary>
        /// Replaced wholesale by ResetCollection on reload, but edited entry by entry when events
        /// arrive.
        /// </summary>
        public RangeObservableCollection<ApplicationViewModel> ApplicationViewModels { get; } = new RangeObservableCollection<ApplicationViewModel>();
        public ApplicationsPageViewModel(IViewModelEssentials       viewModelEssentials,
                                         INavigationService         navigationService,
                                         IProjectRepository         projectRepository,
                                         IApplicationRepository     applicationRepository,
                                         IUserSettingsRepository    userSettingsRepository,
                                         Lazy<IAppMainReplicator>   mainReplicator,
                                         IApplicationViewModelFactory applicationViewModelFactory,
                                         IRefreshServiceFactory       refreshServiceFactory,
                                         IApplicationFilterService  applicationFilterService,
                                         IBreadcrumbService         breadcrumbService,
                                         IEventSubscriber           eventSubscriber)
        {
            _essentials                  = viewModelEssentials;
            _navigationService           = navigationService;
            _projectRepository           = projectRepository;
            _applicationRepository       = applicationRepository;
            _userSettingsRepository      = userSettingsRepository;
            _mainReplicator              = mainReplicator;
            _applicationViewModelFactory = applicationViewModelFactory;
            _applicationFilterService    = applicationFilterService;
            _breadcrumbService           = breadcrumbService;
            _eventSubscriber             = eventSubscriber;
            
            AddCommand           = viewModelEssentials.CommandFactory.CreateAwaitedCommand(navigateToPurchaseOrders);
            FilterCommand        = viewModelEssentials.CommandFactory.CreateCommand(openFilterPopup);
            IsUwp                = viewModelEssentials.DeviceService.RuntimePlatform == RuntimePlatform.UWP;
            // The refresh service is named after the type without "ViewModel", so
            // ApplicationsPageViewModel becomes ApplicationsPage.
            RefreshService       = refreshServiceFactory.GetRefreshService(refresh,
                                                                           onAfterRefresh,
                                                                           GetType().Name.Replace("ViewModel", ""));
            SearchPlaceholder    = _res.msgSearchApplications;
        }
        
        public DelegateCommand AddCommand    { get; }
        public DelegateCommand FilterCommand { get; }
        public bool            IsUwp         { get; }
        public IRefreshService RefreshService{ get; }

        public string SearchFilter
        {
            get => _searchFilter;
            set
            {
                SetProperty(ref _searchFilter, value);
                // Clearing the search restores the default placeholder. Every assignment rebuilds
                // the whole list, even when the value is unchanged.
                if (String.IsNullOrEmpty(_searchFilter)) { SearchPlaceholder = _res.msgSearchApplications; }
                reloadViewModels();
            }
        }
        public string SearchPlaceholder
        {
            get => _searchPlaceholder;
            set => SetProperty(ref _searchPlaceholder, value);
        }
        public ApplicationViewModel SelectedViewModel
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
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }
        public void Initialize(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without a Project parameter nothing is read, and project, vendor and title stay
                // unset.
                if (!parameters.ContainsKey(NavigationParameterName.Project)) { return; }
                // The title is optional; when given, it is pushed as a new breadcrumb and Title
                // shows the resulting path.
                if (parameters.ContainsKey(NavigationParameterNameBase.Title)) { setTitle(parameters.GetValue<string>(NavigationParameterNameBase.Title)); }
                var projectId   = parameters.GetValue<Guid?>(NavigationParameterName.Project);
                _vendorNo       = parameters.GetValue<string>(NavigationParameterName.Vendor);
                _project        = _projectRepository.GetById(projectId);
            });
        }
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Only a back navigation drops this page's breadcrumb; a forward navigation keeps it,
            // so the path still includes this page.
            if (parameters.GetNavigationMode() == NavigationMode.Back) { _breadcrumbService.Remove(_breadcrumbId); }
        }
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // The list is rebuilt first so that the selection below picks from current data.
                reloadViewModels();
                setSelectedViewModel();
            });
        }
        /// <summary>
        /// Subscriptions exist only while the page is on screen.
        /// </summary>
        public void OnPageAppearing()    { subscribeToEvents(); }
        public void OnPageDisappearing() { unsubscribeFromEvents(); }
        
        private ApplicationViewModel getViewModelToFocus()
        {
            // Phones get no preselection. On tablets the first entry is chosen; for an empty list,
            // a non-editable placeholder with a fresh id and the current vendor is built, and it
            // is then opened in the details view like a real entry.
            if (!AppDevice.IsTablet()) { return null; }
            if (ApplicationViewModels.Any())
            {
                return ApplicationViewModels.First();
            }
            var model = new Application { SystemId = Guid.NewGuid(), VendorNo = _vendorNo};
            var viewModel = getViewModel(model);
            viewModel.IsEditable = false;
            return viewModel;
        }
        /// <summary>
        /// Reads the rows for the current project and vendor, filters them, inserts each at its
        /// sorted position in a separate list, then swaps the collection contents in one reset
        /// instead of raising a change for each item.
        /// </summary>
        private void reloadViewModels()
        {
            var applications   = _applicationRepository.FindSet(x => x.ProjectId == _project.SystemId && x.VendorNo == _vendorNo);
            applications       = filterApplications(applications);
            var viewModels     = new List<ApplicationViewModel>();
            foreach (var x in applications)
            {
                addViewModelAtRightPosition(getViewModel(x), viewModels);
            }
            ApplicationViewModels.ResetCollection(viewModels);
        }
        /// <summary>
        /// Refreshes one entry after an event. The old view model is removed and a new one is
        /// inserted at its sorted position only if the stored application still passes the filters,
        /// so an entry whose new status is filtered out disappears. An empty id, or one the
        /// repository can't find, leaves the list untouched.
        /// </summary>
        private void updateViewModel(Guid? id)
        {
            if(id.IsNullOrEmpty()){return;}
            if (!_applicationRepository.TryGetById(id, out var application)) { return; }
            ApplicationViewModels.Remove(x => x.Entity.SystemId == id);
            var applications   = new List<Application>();
            applications.Add(application);
            foreach (var x in filterApplications(applications))
            {
                addViewModelAtRightPosition(getViewModel(x), ApplicationViewModels);
            }
        }
        /// <summary>
        /// Reloads user settings and, as a side effect, updates FilterText and IsFilterTextEnabled.
        /// An empty status set means no status filter. The search is a case-insensitive substring
        /// match on the application number only: with SearchFilter "Ab", the number "X-AB12"
        /// matches, and a null number never matches.
        /// </summary>
        private IEnumerable<Application> filterApplications(IEnumerable<Application> applications)
        {
            getUserSettings();
            (IsFilterTextEnabled, FilterText) = _applicationFilterService.GetFilterTextFromUserSetting(_userSettings);
            var statuses = _userSettings.GetApplicationFilterStatuses();
            if (!statuses.IsNullOrEmpty()) { applications   = applications.Where(x => statuses.Contains(x.Status)); }
            if (String.IsNullOrEmpty(SearchFilter))            { return applications; }
            var filterInLowerCase = SearchFilter.ToLower();
            return applications.Where(x => containsFilter(x.No,                 filterInLowerCase));
        } 
        private ApplicationViewModel getViewModel(Application application)
        {
            // Applications with status New or Open get the editable flag. updateTitle is passed in
            // so the view model can rename this page's breadcrumb.
            return _applicationViewModelFactory.GetApplicationViewModel(application,
                                                                        _navigationService,
                                                                        application.Status == ApplicationStatusType.New || application.Status == ApplicationStatusType.Open,
                                                                        updateTitle);
        }
        private void addViewModelAtRightPosition(ApplicationViewModel viewModel, IList<ApplicationViewModel> viewModels)
        {
            // GetInsertIndex comes from the base class and sets the sort order for both full
            // rebuilds and single-entry updates.
            var index = GetInsertIndex(viewModel, viewModels);
            viewModels.Insert(index, viewModel);
        }
        private bool containsFilter(string value, string filter) { return !String.IsNullOrEmpty(value) && value.ToLower().Contains(filter); }
        private void setTitle(string title)
        {
            (_breadcrumbId, Title) = _breadcrumbService.PushAndGetPath(GetType().Name, title);
        }
        private void updateTitle(string title)
        {
            // Title changes coming from an entry update the breadcrumb only on tablets.
            if (!AppDevice.IsTablet()) { return; }
            Title = _breadcrumbService.UpdateAndGetPath(_breadcrumbId, title);
        }
        private async Task refresh()
        {
            // Pulls first, then rebuilds from the repository so the list shows the replicated
            // rows; selection follows later in onAfterRefresh.
            await _mainReplicator
                .Value
                .PullApplicationsAsync(_project);
            reloadViewModels();
        }
        private void onAfterRefresh(LoadingResult loadingResult) { setSelectedViewModel(); }
        private async Task navigateToPurchaseOrders()
        {
            // The purchase order page receives the same project and vendor as this page.
            var parameters = new NavigationParameters()
                .Add(NavigationParameterName.Project, _project.SystemId)
                .Add(NavigationParameterName.Vendor,  _vendorNo);
            // On tablets, the target page name is published as a string in the forward-navigation
            // event instead of navigating directly.
            if (AppDevice.IsTablet())
            {
                var info = new NavigationInfo
                    { UiExperience = UiExperience.PurchaseOrdersPage.ToString(), Parameters = parameters };
                _essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(info);    
                return;
            }
            await _navigationService.NavigateAsync(UiExperience.PurchaseOrdersPage, parameters);
        }
        private void openFilterPopup()
        {
            var uiExperience = UiExperience.ApplicationFilterPopupPage.ToString();
            if (AppDevice.IsTablet())
            {
                // Set before publishing; the FilterUpdated handler clears it.
                _isFilterPopupOpen = true;
                _essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(new NavigationInfo { UiExperience = uiExperience }); 
                return;
            }
            // The phone navigation is started without being awaited.
            _navigationService.NavigateAsync(uiExperience);
        }
        private void getUserSettings()
        {
            // Uses the first stored settings record, or a default UserSettings when none exists.
            _userSettings = _userSettingsRepository.FindAll().FirstOrDefault() ?? new UserSettings();
        }
        private void navigateToDetails(ApplicationViewModel viewModel)
        {
            if (!AppDevice.IsTablet()) { return; }
            viewModel.NavigateToDetailsCommand.Execute();
        }
        private void setSelectedViewModel() { setSelectedViewModel(getViewModelToFocus()); }
        private void setSelectedViewModel(ApplicationViewModel viewModel)
        {
            // Nothing is selected on phones or while the tablet filter popup is open. Otherwise
            // the given entry, possibly null, becomes SelectedViewModel and its details command
            // runs.
            if (!AppDevice.IsTablet() || _isFilterPopupOpen) { return; }
            SelectedViewModel = viewModel;
            navigateToDetails(SelectedViewModel);
        }
        private void subscribeToEvents()
        {
            _eventSubscriber.SubscribeToEvent<ApplicationPosted, Guid?>(id =>
            {
                updateViewModel(id);
                // If the posted entry is no longer listed, because it was filtered out or not
                // found, the default entry is selected instead.
                if (ApplicationViewModels.All(x => x.Entity.SystemId != id)) { setSelectedViewModel(); }
            });
            _eventSubscriber.SubscribeToEvent<ApplicationCreated, Guid?>(id =>
            {
                updateViewModel(id);
                // When the created application is the only entry, it is selected, replacing the
                // placeholder that an empty list shows on tablets.
                if (ApplicationViewModels.Count == 1) { setSelectedViewModel(ApplicationViewModels[0]); }
            });
            // FilterUpdated and ExtraReceiptAdded are handled only on tablets.
            if (AppDevice.IsTablet()) { _eventSubscriber.SubscribeToEvent<FilterUpdated>(() =>
            {
                _isFilterPopupOpen = false;
                reloadViewModels();
                setSelectedViewModel();
            });}
            if (AppDevice.IsTablet()) { _eventSubscriber.SubscribeToEvent<ExtraReceiptAdded, Guid?>(id =>
            {
                // Reselecting the same entry runs its details navigation again.
                if (SelectedViewModel.Entity.SystemId == id) { setSelectedViewModel(SelectedViewModel); }
            });}
        }
        private void unsubscribeFromEvents()
        {
            // All four events are unsubscribed on every platform, including the two that are
            // subscribed only on tablets.
            _eventSubscriber.UnsubscribeFromEvent<ApplicationPosted, Guid?>();
            _eventSubscriber.UnsubscribeFromEvent<ApplicationCreated, Guid?>();
            _eventSubscriber.UnsubscribeFromEvent<FilterUpdated>();
            _eventSubscriber.UnsubscribeFromEvent<ExtraReceiptAdded, Guid?>();
        }
    }
}
