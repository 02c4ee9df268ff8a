/*
 * Presents the locally stored projects as a searchable list sorted by project number, and sets up
 * two refresh actions. One pulls projects through the main replicator and rebuilds the list; the
 * other pulls common data, saves it to the repository and shows a toast when it succeeds.
 * Initialize, each SearchFilter assignment and the project refresh all run the same
 * ReloadViewModels path. Each project view model receives SubscribeToTabletEvents as a callback.
 * On tablets that callback routes forward-navigation requests to NavigateForward, which drops a
 * repeat request for the same target while the target is still in its two-second block list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ProjectsPageViewModel : ComparableOverviewViewModelBase<EntityViewModels.ProjectViewModel>, Prism.Navigation.IInitialize
    {
        #region FIELDS

        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IProjectRepository _projectRepository;
        /// <summary>
        /// Both replicators are resolved on the first read of Value, which only happens when a
        /// refresh runs.
        /// </summary>
        private readonly Lazy<ICommonDataReplicator> _commonDataReplicator;
        private readonly Lazy<IAppMainReplicator> _mainReplicator;
        private readonly IProjectViewModelFactory _projectViewModelFactory;
        private readonly ISingleEventSubscriber _singleEventSubscriber;
        private string _searchFilter;
        private string _searchPlaceholder;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        /// <summary>
        /// Holds the UiExperience targets whose navigation is running or finished less than about
        /// two seconds ago; NavigateForward ignores any request whose target is listed here.
        /// </summary>
        private readonly List<string> _uiExperiences = new List<string>();

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Replaced as a whole through ResetCollection on every reload, so bound views see one
        /// reset rather than item-by-item changes.
        /// </summary>
        public RangeObservableCollection<EntityViewModels.ProjectViewModel> ProjectViewModels { get; } = new RangeObservableCollection<EntityViewModels.ProjectViewModel>();

        #endregion

        #region CONSTRUCTORS

        public ProjectsPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IProjectRepository projectRepository, Lazy<ICommonDataReplicator> commonDataReplicator, Lazy<IAppMainReplicator> mainReplicator, IProjectViewModelFactory projectViewModelFactory, IRefreshServiceFactory refreshServiceFactory, ISingleEventSubscriber singleEventSubscriber)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _projectRepository = projectRepository;
            _commonDataReplicator = commonDataReplicator;
            _mainReplicator = mainReplicator;
            _projectViewModelFactory = projectViewModelFactory;
            _singleEventSubscriber = singleEventSubscriber;

            // Both refresh services get the same name, the class name with "ViewModel" removed,
            // for example "ProjectsPage". Only the common-data service has an after-refresh
            // callback; the project refresh passes null.
            RefreshService = refreshServiceFactory.GetRefreshService(Refresh, null, GetType().Name.Replace("ViewModel", ""));
            RefreshServiceCommonData = refreshServiceFactory.GetRefreshService(RefreshCommonData, OnAfterRefreshCommonData, GetType().Name.Replace("ViewModel", ""));
            SearchPlaceholder = _res.msgSearchProjects;
        }

        #endregion

        #region PROPERTIES

        public IRefreshService RefreshService { get; }
        public IRefreshService RefreshServiceCommonData { get; }

        public string SearchFilter
        {
            get => _searchFilter;
            set
            {
                // The reload below runs on every assignment, even when SetProperty sees an
                // unchanged value, because its result is ignored.
                SetProperty(ref _searchFilter, value);
                // Clearing the search restores the default placeholder text.
                if (string.IsNullOrEmpty(_searchFilter))
                {
                    SearchPlaceholder = _res.msgSearchProjects;
                }
                ReloadViewModels();
            }
        }

        public string SearchPlaceholder
        {
            get => _searchPlaceholder;
            set => SetProperty(ref _searchPlaceholder, value);
        }

        #endregion

        #region METHODS

        #region PUBLIC METHODS

        public void Initialize(INavigationParameters parameters)
        {
            // Navigation parameters are not used; the first load goes through the essentials'
            // LoggedMethodRunner.
            _essentials.LoggedMethodRunner.TryCatchMethod(ReloadViewModels);
        }

        #endregion

        #region PRIVATE METHODS

        private void ReloadViewModels()
        {
            var projects = _projectRepository.FindAll();
            // Filtering happens before sorting. No is compared as a string, so "P10" sorts before
            // "P2".
            projects = FilterRecords(projects).OrderBy(x => x.No);
            var viewModels = new List<EntityViewModels.ProjectViewModel>();
            foreach (var project in projects)
            {
                // SubscribeToTabletEvents is handed to each view model as a callback, so the view
                // model decides when the tablet subscription is made.
                viewModels.Add(_projectViewModelFactory.GetProjectViewModel(project, _navigationService, true, SubscribeToTabletEvents));
            }

            // On UWP the collection reset is posted to the main thread; on other platforms it runs
            // directly on the calling thread.
            if (Device.RuntimePlatform == Device.UWP)
            {
                Device.BeginInvokeOnMainThread(() => ProjectViewModels.ResetCollection(viewModels));
            }
            else
            {
                ProjectViewModels.ResetCollection(viewModels);
            }
        }

        private IEnumerable<Project> FilterRecords(IEnumerable<Project> projects)
        {
            // A null or empty filter returns every project unchanged.
            if (string.IsNullOrEmpty(SearchFilter))
            {
                return projects;
            }

            // The filter is lowercased once, and each field is lowercased in ContainsFilter. For
            // example, "main" matches the address "12 MAIN ST" and also the city "Mainz".
            var filterInLowerCase = SearchFilter.ToLower();
            return projects.Where(x => ContainsFilter(x.No, filterInLowerCase) ||
                                       ContainsFilter(x.Description, filterInLowerCase) ||
                                       ContainsFilter(x.Address, filterInLowerCase) ||
                                       ContainsFilter(x.City, filterInLowerCase));
        }

        private bool ContainsFilter(string value, string filter)
        {
            // A null or empty field never matches, so a project with no address can still match
            // through its number, description or city.
            return !string.IsNullOrEmpty(value) && value.ToLower().Contains(filter);
        }

        private async Task RefreshCommonData()
        {
            // The save starts only after the pull has completed, so the repository receives the
            // freshly pulled data.
            await _commonDataReplicator.Value.PullAsync(true);
            _commonDataReplicator.Value.SaveToRepository();
        }

        private void OnAfterRefreshCommonData(Base.App.ViewModel.Interfaces.Other.LoadingResult loadingResult)
        {
            // Failed or other non-success results end silently without a toast.
            if (loadingResult != Base.App.ViewModel.Interfaces.Other.LoadingResult.Success)
            {
                return;
            }

            _essentials.NotificationService.ShowToastMessage(_res.msgFinishedFetchingCommonData);
        }

        private async Task Refresh()
        {
            // The list is rebuilt after the pull so it shows the projects just fetched.
            await _mainReplicator.Value.PullProjectsAsync();
            ReloadViewModels();
        }

        private void SubscribeToTabletEvents()
        {
            // On phones no subscription is made and forward requests are not handled here.
            if (!AppDevice.IsTablet())
            {
                return;
            }

            _singleEventSubscriber.SubscribeToEvent<TabletGoForwardRequested, NavigationInfo>(async (navigateInfo) => await NavigateForward(navigateInfo));
        }

        private async Task NavigateForward(NavigationInfo navigateInfo)
        {
            // A target already in the block list is dropped without navigating.
            if (_uiExperiences.Contains(navigateInfo.UiExperience))
            {
                return;
            }

            try
            {
                // The target is added before the await, so a second request for it that arrives
                // during navigation is ignored.
                _uiExperiences.Add(navigateInfo.UiExperience);
                await _navigationService.NavigateAsync(navigateInfo.UiExperience, navigateInfo.Parameters);
            }
            finally
            {
                // Removal is scheduled for 2000 ms later and not awaited; it runs even if
                // navigation throws. For example, a request for "X" at t=0 whose navigation ends
                // at 300 ms blocks "X" until about 2300 ms, so a second request at 1 s is dropped.
                Task.Delay(TimeSpan.FromMilliseconds(2000)).ContinueWith(a => _uiExperiences.Remove(navigateInfo.UiExperience));
            }
        }

        #endregion

        #endregion
    }
}
