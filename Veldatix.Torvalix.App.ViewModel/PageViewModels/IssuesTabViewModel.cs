/*
 * Shows a paged, sorted list of view models for the issues linked to one entity, or to its whole
 * tree or project, narrowed by the stored user filter settings and a free-text search. GetIssues
 * picks the candidate issues, filterIssues narrows and sorts them into _issues, and at most 50 at
 * a time become view models, which stay in sorted order through GetInsertIndex. Leaving the page
 * records a timestamp. On return, that timestamp decides between a full reload, an in-place update
 * of the changed issues, or no work. While the page is visible, a ProjectUpdated event forces a
 * full reload.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    /// <summary>
    /// Both navigation hooks and both appearance hooks feed the same refresh check, so the list is
    /// refreshed whichever of them the host raises.
    /// </summary>
    public class IssuesTabViewModel : ComparableOverviewViewModelBase<IssueViewModel>, IPageAppearanceAware, INavigatedAware
    {
        protected readonly INavigationService NavigationService;
        protected readonly IIssueRepository IssueRepository;
        protected readonly ILinkHelper LinkHelper;
        /// <summary>
        /// LinkedToType and LinkedToId together name the entity whose issues are listed; GetIssues
        /// and the creation-page parameters both use them.
        /// </summary>
        protected readonly LinkedToType LinkedToType;
        protected readonly Guid? LinkedToId;

        private readonly IIssueLinkRepository _issueLinkRepository;
        private readonly IUserSettingsRepository _userSettingsRepository;
        private readonly IIssueViewModelFactory _issueViewModelFactory;
        private readonly IIssueFilterService _issueFilterService;
        private readonly IEventSubscriber _eventSubscriber;
        /// <summary>
        /// Used to query every issue of the project, both for the delivery-wide listing and for the
        /// "anything changed?" check on return.
        /// </summary>
        private readonly Guid? _projectId;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        private string _title;
        private string _searchFilter;
        private string _searchPlaceholder;
        private string _filterText;
        private bool _isFilterTextEnabled;
        private bool _isAddButtonVisible;
        /// <summary>
        /// Stays false until the first full reload; until then any appearing or navigation triggers
        /// reloadViewModels instead of the timestamp check.
        /// </summary>
        private bool _areViewModelsInitiallyLoaded;
        /// <summary>
        /// Time the user last left the page or started editing an issue; null means there is
        /// nothing pending to compare against.
        /// </summary>
        private DateTime? _navigatedFromOn;
        private UserSettings _userSettings;
        /// <summary>
        /// The full filtered and sorted result, of which IssueViewModels shows only a prefix; it is
        /// kept as a List so onAfterDelete can remove from it through IList.
        /// </summary>
        private IEnumerable<Issue> _issues = new List<Issue>();

        /// <summary>
        /// Number of view models added by the initial load and by each LoadMore step.
        /// </summary>
        private const int _pageSize = 50;

        public RangeObservableCollection<IssueViewModel> IssueViewModels { get; } = new RangeObservableCollection<IssueViewModel>();

        public IssuesTabViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IIssueRepository issueRepository,
                                  IIssueLinkRepository issueLinkRepository, IUserSettingsRepository userSettingsRepository, ILinkHelper linkHelper,
                                  IIssueViewModelFactory issueViewModelFactory, IIssueFilterService issueFilterService, IEventSubscriber eventSubscriber,
                                  Guid? projectId, LinkedToType linkedToType, Guid? linkedToId, bool isEditable, string title)
        {
            Essentials = viewModelEssentials;
            NavigationService = navigationService;
            IssueRepository = issueRepository;
            _issueLinkRepository = issueLinkRepository;
            _userSettingsRepository = userSettingsRepository;
            LinkHelper = linkHelper;
            _issueViewModelFactory = issueViewModelFactory;
            _issueFilterService = issueFilterService;
            _eventSubscriber = eventSubscriber;
            _projectId = projectId;
            LinkedToType = linkedToType;
            LinkedToId = linkedToId;
            IsEditable = isEditable;
            Title = title;

            AddCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(navigateToIssueCreationPage);
            FilterCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(openFilterPopup);
            LoadMoreCommand = viewModelEssentials.CommandFactory.CreateCommand(loadMore);

            IsUwp = viewModelEssentials.DeviceService.RuntimePlatform == RuntimePlatform.UWP;
            IsFilterTextEnabled = false;
            SearchPlaceholder = _res.msgSearchIssues;

            // The add button is hidden when the linked entity lies under a delivery.
            IsAddButtonVisible = !linkHelper.IsDescendantOfDelivery(new LinkedTo(linkedToType, linkedToId));

            getUserSettings();
        }

        public DelegateCommand AddCommand { get; }
        public DelegateCommand FilterCommand { get; }
        public DelegateCommand LoadMoreCommand { get; }

        public string Title
        {
            get => _title;
            private set => SetProperty(ref _title, value);
        }

        public bool IsUwp { get; }

        public string SearchFilter
        {
            get => _searchFilter;
            set
            {
                SetProperty(ref _searchFilter, value);

                // Restores the default placeholder once the search box is cleared.
                if (string.IsNullOrEmpty(_searchFilter))
                {
                    SearchPlaceholder = _res.msgSearchIssues;
                }

                // Every keystroke reruns the whole query, filter and first-page build.
                reloadViewModels();
            }
        }

        public string SearchPlaceholder
        {
            get => _searchPlaceholder;
            set => SetProperty(ref _searchPlaceholder, value);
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

        public bool IsAddButtonVisible
        {
            get => _isAddButtonVisible;
            set => SetProperty(ref _isAddButtonVisible, value);
        }

        /// <summary>
        /// Only stamps the leave time; the actual refresh decision is made when the page comes
        /// back.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            setNavigatedFromOn(DateTime.Now);
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                reloadOrUpdateViewModelsIfRequired();
            });
        }

        /// <summary>
        /// Events are subscribed only while the page is shown and are released again in
        /// OnPageDisappearing.
        /// </summary>
        public void OnPageAppearing()
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                reloadOrUpdateViewModelsIfRequired();
            });

            subscribeToEvents();
        }

        public void OnPageDisappearing()
        {
            setNavigatedFromOn(DateTime.Now);

            unsubscribeFromEvents();
        }

        protected IViewModelEssentials Essentials { get; }

        /// <summary>
        /// Counts the items the new one does not sort before, which in an ascending list is the
        /// slot after all equal or earlier items. For example, with CreatedOn values 1, 3 and 5, a
        /// new 4 is not before 1 or 3 but is before 5, so the count is 2 and it is inserted between
        /// 3 and 5. A new 3 goes after the existing 3.
        /// </summary>
        protected override int GetInsertIndex(IssueViewModel issueViewModel, IEnumerable<IssueViewModel> issueViewModels)
        {
            return issueViewModels.Count(x => !aBeforeB(issueViewModel, x));
        }

        /// <summary>
        /// With a delivery and project-wide level, all issues of the project are returned;
        /// otherwise the issue ids come either from the deep link tree (project-wide level) or from
        /// direct issue links only, and are then loaded by SystemId.
        /// </summary>
        protected virtual IEnumerable<Issue> GetIssues()
        {
            if (LinkedToType == LinkedToType.Delivery && _userSettings.IssueFilterLevel == IssueFilterLevelType.AllGroupingsInProject)
            {
                return IssueRepository.FindSet(x => x.ProjectId == _projectId).ToList();
            }

            var ids = _userSettings.IssueFilterLevel == IssueFilterLevelType.AllGroupingsInProject
                          ? LinkHelper.GetDeepEntityIdsByType<Issue>(new LinkedTo(LinkedToType, LinkedToId).ToISystemId(), true)
                          : _issueLinkRepository.FindSet(x => x.LinkedToType == LinkedToType && x.LinkedToId == LinkedToId).Select(x => x.IssueId);

            return IssueRepository.FindSetByField<Issue, Guid?>(nameof(Issue.SystemId), ids).ToList();
        }

        /// <summary>
        /// Must match the ordering used in filterIssues, or inserted view models would land out of
        /// step with _issues and with LoadMore's position lookup.
        /// </summary>
        private bool aBeforeB(IssueViewModel a, IssueViewModel b)
        {
            switch (_userSettings.IssueFilterSorting)
            {
                case IssueFilterSortingType.SolutionDeadline:
                {
                    // Earlier solution deadline comes first; on an equal deadline the earlier
                    // CreatedOn wins.
                    return a.Entity.SolutionDeadline.CompareTo(b.Entity.SolutionDeadline) == 0 ? a.Entity.CreatedOn.CompareTo(b.Entity.CreatedOn) < 0 : a.Entity.SolutionDeadline.CompareTo(b.Entity.SolutionDeadline) < 0;
                }
                case IssueFilterSortingType.CreatedOn:
                {
                    return a.Entity.CreatedOn.CompareTo(b.Entity.CreatedOn) < 0;
                }
                default:
                {
                    // Any sorting value other than the two handled ones throws, as filterIssues
                    // does as well.
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Decides, on return to the page, between a full reload, an incremental update or nothing.
        /// </summary>
        private void reloadOrUpdateViewModelsIfRequired()
        {
            if (!_areViewModelsInitiallyLoaded)
            {
                reloadViewModels();
                return;
            }

            // No leave time means the page has not been left since the last reload, so nothing can
            // be stale.
            if (!_navigatedFromOn.HasValue)
            {
                return;
            }

            // Settings are re-read because the filter popup may have changed them while the page
            // was away.
            getUserSettings();

            // Changed filter settings invalidate the whole list, so it is rebuilt and the pending
            // timestamp is cleared.
            if (_userSettings.LastModified > _navigatedFromOn)
            {
                reloadViewModels();
                _navigatedFromOn = null;
                return;
            }

            // Checks only the newest LastModified across the whole project. With no issues, the
            // lifted comparison against null is false and nothing happens.
            if (IssueRepository.FindSet(x => x.ProjectId == _projectId).OrderBy(x => x.LastModified).LastOrDefault()?.LastModified > _navigatedFromOn!)
            {
                updateViewModels(_navigatedFromOn);
                // Moving the stamp forward keeps the next check from replaying the same changes.
                setNavigatedFromOn(DateTime.Now);
            }
        }

        /// <summary>
        /// Rebuilds from scratch: query, filter and sort into _issues, then turn the first page
        /// into view models.
        /// </summary>
        private void reloadViewModels()
        {
            _issues = GetIssues();
            _issues = filterIssues(_issues);
            _issues = _issues.ToList();

            var viewModels = new List<IssueViewModel>();

            // The input is already sorted, so the sorted inserts here only append; the shared
            // helper keeps the order rule in one place.
            foreach (var issue in _issues.Take(_pageSize))
            {
                addViewModelAtRightPosition(getViewModel(issue), viewModels);
            }

            // The page is built in a separate list and swapped in with one call, not inserted item
            // by item into the bound collection.
            IssueViewModels.ResetCollection(viewModels);

            _areViewModelsInitiallyLoaded = true;
        }

        /// <summary>
        /// Appends the next page after the issue with the given id, based on that issue's position
        /// in _issues; an unknown id adds nothing.
        /// </summary>
        private void loadViewModels(Guid? from)
        {
            var issue = _issues.FirstOrDefault(x => x.SystemId == from);

            if (issue == null)
            {
                return;
            }

            // The counter c counts only newly added view models. For example, with 120 issues and
            // the last shown one at index 49, indices 50 to 99 are added.
            for (int i = _issues.ToListOrSelf().IndexOf(issue) + 1, c = 0; c < _pageSize && i < _issues.Count(); i++)
            {
                issue = _issues.ElementAt(i);

                // Issues already shown, such as ones reinserted by updateViewModels, are skipped
                // and do not use up the page quota.
                if (IssueViewModels.Any(x => x.Entity.SystemId == issue.SystemId))
                {
                    continue;
                }

                addViewModelAtRightPosition(getViewModel(issue), IssueViewModels);

                c++;
            }
        }

        /// <summary>
        /// Also refreshes FilterText and IsFilterTextEnabled from the settings as a side effect.
        /// Then it applies the status, type and responsible-person filters, sorts the result, and
        /// finally applies the text search.
        /// </summary>
        private IEnumerable<Issue> filterIssues(IEnumerable<Issue> issues)
        {
            (IsFilterTextEnabled, FilterText) = _issueFilterService.GetFilterTextFromUserSetting(_userSettings, IssueFilterPopupPageViewModel.IssueLevelDictionary);
            var issueFilterStatuses = _userSettings.GetIssueFilterStatuses();

            // An empty or missing status list means no status restriction.
            if (!issueFilterStatuses!.IsNullOrEmpty())
            {
                issues = issues.Where(x => issueFilterStatuses!.Contains(x.Status));
            }

            if (_userSettings.IssueFilterType != null)
            {
                issues = issues.Where(x => x.IssueType == _userSettings.IssueFilterType);
            }

            if (_userSettings.IssueFilterResponsiblePerson != null)
            {
                issues = issues.Where(x => x.ResponsiblePerson == _userSettings.IssueFilterResponsiblePerson);
            }

            // This ordering is what reloadViewModels and loadViewModels rely on when they take
            // issues in sequence.
            issues = _userSettings.IssueFilterSorting switch
                     {
                         IssueFilterSortingType.SolutionDeadline => issues.OrderBy(x => x.SolutionDeadline).ThenBy(x => x.CreatedOn),
                         IssueFilterSortingType.CreatedOn => issues.OrderBy(x => x.CreatedOn),
                         _ => throw new ArgumentOutOfRangeException()
                     };

            if (string.IsNullOrEmpty(SearchFilter))
            {
                return issues;
            }

            // Both the search text and each field are lowercased, so the match ignores case. For
            // example, "Pump" matches a description of "old PUMP seal".
            var filterInLowerCase = SearchFilter.ToLower();
            return issues.Where(x => containsFilter(x.Description, filterInLowerCase) ||
                                     containsFilter(x.DetailedDescription, filterInLowerCase) ||
                                     containsFilter(x.ResponsiblePerson, filterInLowerCase) ||
                                     containsFilter(x.IssueType, filterInLowerCase) ||
                                     containsFilter(x.Solution, filterInLowerCase)).ToList();
        }

        /// <summary>
        /// Passes whether the issue is not deleted, along with callbacks for deletion and for
        /// stamping the leave time.
        /// </summary>
        private IssueViewModel getViewModel(Issue issue)
        {
            return _issueViewModelFactory.GetIssueViewModel(issue, NavigationService, issue.Status != IssueStatusType.Deleted, onAfterDelete, setNavigatedFromOn);
        }

        private void removeViewModel(Guid? id)
        {
            var viewModel = IssueViewModels.FirstOrDefault(x => x.Entity.SystemId == id);

            if (viewModel != null)
            {
                IssueViewModels.Remove(viewModel);
            }
        }

        /// <summary>
        /// Brings the shown list up to date without a full rebuild: issues that have dropped out
        /// are removed, and issues changed after the given time are rebuilt and reinserted.
        /// </summary>
        private void updateViewModels(DateTime? lastModifiedAfter)
        {
            var issues = GetIssues();
            issues = filterIssues(issues);
            issues = issues.ToList();

            // Compared against the previous _issues, so this step has to run before _issues is
            // replaced.
            var removedIssues = _issues.Where(x => issues.All(y => y.SystemId != x.SystemId)).ToList();
            foreach (var issue in removedIssues)
            {
                removeViewModel(issue.SystemId);
            }

            _issues = issues;

            foreach (var issue in _issues.Where(x => x.LastModified > lastModifiedAfter))
            {
                // Removing first avoids a duplicate when the changed issue is already shown; the
                // new view model is then placed by its possibly changed sort key.
                removeViewModel(issue.SystemId);
                addViewModelAtRightPosition(getViewModel(issue), IssueViewModels);
            }
        }

        /// <summary>
        /// Works on either the temporary list used during reload or the bound collection.
        /// </summary>
        private void addViewModelAtRightPosition(IssueViewModel issueViewModel, IList<IssueViewModel> issueViewModels)
        {
            var index = GetInsertIndex(issueViewModel, issueViewModels);
            issueViewModels.Insert(index, issueViewModel);
        }

        /// <summary>
        /// Looks up the deleted issue by Idx and drops it both from the shown view models and from
        /// _issues, so LoadMore positions stay consistent.
        /// </summary>
        private void onAfterDelete(int? idx)
        {
            var issue = _issues.FirstOrDefault(x => x.Idx == idx);

            if (issue == null)
            {
                return;
            }

            removeViewModel(issue.SystemId);
            ((IList<Issue>)_issues).Remove(issue);
        }

        private bool containsFilter(string value, string filter)
        {
            // Null or empty fields never match.
            return !string.IsNullOrEmpty(value) && value.ToLower().Contains(filter);
        }

        /// <summary>
        /// The new issue is created for the same project and linked entity as this list.
        /// </summary>
        private async Task navigateToIssueCreationPage()
        {
            var nap = new NavigationParameters().Add(NavigationParameterName.Project, _projectId)
                                                .Add(NavigationParameterName.LinkedToType, LinkedToType)
                                                .Add(NavigationParameterNameBase.SystemId, LinkedToId);

            // On a tablet the request goes through an event rather than this page's navigation
            // service.
            if (AppDevice.IsTablet())
            {
                var navigationInfo = new NavigationInfo
                                     {
                                         Parameters = nap,
                                         UiExperience = UiExperience.IssueCreationDetailsPage.ToString()
                                     };

                Essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(navigationInfo);

                // Stamps the leave time here so that issues saved after this point are picked up
                // by the next refresh check.
                setNavigatedFromOn(DateTime.Now);
            }
            else
            {
                await NavigationService.NavigateAsync(UiExperience.IssueCreationDetailsPage, nap);
            }
        }

        /// <summary>
        /// Only the linked type is passed; the popup's choices reach this page through the stored
        /// user settings, which are read again on return.
        /// </summary>
        private async Task openFilterPopup()
        {
            var nap = new NavigationParameters().Add(NavigationParameterName.LinkedToType, LinkedToType);

            await NavigationService.NavigateAsync(UiExperience.IssueFilterPopupPage.ToString(), nap);
        }

        private void getUserSettings()
        {
            // Only the first stored settings record is used; with none stored, defaults are used.
            _userSettings = _userSettingsRepository.FindAll().FirstOrDefault() ?? new UserSettings();
        }

        private void setNavigatedFromOn(DateTime? value)
        {
            _navigatedFromOn = value;
        }

        /// <summary>
        /// A project update causes a full reload while the page is visible.
        /// </summary>
        private void subscribeToEvents()
        {
            _eventSubscriber.SubscribeToEvent<ProjectUpdated>(reloadViewModels);
        }

        private void unsubscribeFromEvents()
        {
            _eventSubscriber.UnsubscribeFromEvent<ProjectUpdated>();
        }

        /// <summary>
        /// Continues from the last shown view model; with an empty list there is no anchor, so
        /// nothing loads.
        /// </summary>
        private void loadMore()
        {
            var issueViewModel = IssueViewModels.LastOrDefault();
            if (issueViewModel == null)
            {
                return;
            }

            loadViewModels(issueViewModel.Entity.SystemId);
        }
    }
}
