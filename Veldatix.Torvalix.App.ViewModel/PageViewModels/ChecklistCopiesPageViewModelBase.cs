/*
 * Shows the checklist copies tied to one linked entity, grouped by checklist code and loaded in
 * pages of 50. getCheckListCopies picks the copy set from the repositories based on LinkedToType
 * and the user's filter level. filterChecklistCopies then narrows it by status and free text, and
 * the result is cached in _checklistCopies. reloadViewModels rebuilds all groups from the first
 * page, and loadMore appends the next page after the last shown item. When the page appears or is
 * navigated to, the _navigatedFromOn timestamp is compared with the user settings and with entity
 * modification times to choose a full reload, an incremental update, or nothing. Returning from a
 * picker with projects, elements or plots rewrites that copy's link records before reloading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.BaseClasses;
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
using Veldatix.Torvalix.App.ViewModel.Pickers;
using Veldatix.Torvalix.Shared.Model.Enums;
using Mapster;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    /// <summary>
    /// GetInsertIndex from the comparable overview base decides where each item goes inside its
    /// group. The Prism interfaces let the framework call the appearing, disappearing and
    /// navigation hooks below.
    /// </summary>
    public abstract class ChecklistCopiesPageViewModelBase : ComparableOverviewViewModelBase<ChecklistCopyViewModel>,
        IPageAppearanceAware, INavigatedAware
    {
        /// <summary>
        /// One list section: Key is the checklist code shared by all its items, and Name is that
        /// checklist's description, which is null when no checklist with the code exists.
        /// </summary>
        public class ChecklistCopyViewModelGroup : RangeObservableCollection<ChecklistCopyViewModel>
        {
            public ChecklistCopyViewModelGroup(string key, string name)
            {
                Key = key;
                Name = name;
            }

            public string Key { get; }

            public string Name { get; }
        }

        /// <summary>
        /// Settings are loaded here because getCheckListCopies and filterChecklistCopies read
        /// _userSettings without a null check; getUserSettings falls back to a new UserSettings, so
        /// the field is never null.
        /// </summary>
        protected ChecklistCopiesPageViewModelBase(IViewModelEssentials viewModelEssentials,
            INavigationService navigationService, IChecklistCopyLinkRepository checklistCopyLinkRepository,
            IDeletedChecklistCopyLinkRepository deletedChecklistCopyLinkRepository,
            IChecklistCopyRepository checklistCopyRepository,
            IChecklistRepository checklistRepository,
            IUserSettingsRepository userSettingsRepository, ILinkHelper linkHelper,
            IChecklistCopyViewModelFactory checklistCopyViewModelFactory,
            IChecklistFilterService checklistFilterService,
            IEventSubscriber eventSubscriber)
        {
            Essentials = viewModelEssentials;
            NavigationService = navigationService;
            _checklistCopyLinkRepository = checklistCopyLinkRepository;
            _deletedChecklistCopyLinkRepository = deletedChecklistCopyLinkRepository;
            _checklistCopyRepository = checklistCopyRepository;
            _checklistRepository = checklistRepository;
            _userSettingsRepository = userSettingsRepository;
            _linkHelper = linkHelper;
            _checklistCopyViewModelFactory = checklistCopyViewModelFactory;
            _checklistFilterService = checklistFilterService;
            _eventSubscriber = eventSubscriber;

            AddCommand = viewModelEssentials.CommandFactory.CreateCommand(navigateToChecklistCopyCreationPage);
            FilterCommand = viewModelEssentials.CommandFactory.CreateCommand(openFilterPopup);
            LoadMoreCommand = viewModelEssentials.CommandFactory.CreateCommand(loadMore);

            IsUwp = viewModelEssentials.DeviceService.RuntimePlatform == RuntimePlatform.UWP;
            SearchPlaceholder = _res.msgSearchChecklists;
            IsAddButtonVisible = true;

            getUserSettings();
        }

        public DelegateCommand AddCommand { get; }
        public DelegateCommand FilterCommand { get; }
        public DelegateCommand LoadMoreCommand { get; }
        public bool IsUwp { get; }
        /// <summary>
        /// ResetCollection replaces this collection in one step on a full reload, while
        /// loadViewModels and updateViewModels add, fill and remove groups in place.
        /// </summary>
        public RangeObservableCollection<ChecklistCopyViewModelGroup> ChecklistCopyViewModelGroups { get; } = new RangeObservableCollection<ChecklistCopyViewModelGroup>();

        public string SearchFilter
        {
            get => _searchFilter;
            set
            {
                // reloadViewModels runs after every assignment, even when SetProperty reports no
                // change, so each keystroke re-queries and rebuilds the list.
                SetProperty(ref _searchFilter, value);

                // The placeholder is only ever restored here; nothing in this class sets another
                // value after the constructor.
                if (string.IsNullOrEmpty(_searchFilter))
                {
                    SearchPlaceholder = _res.msgSearchChecklists;
                }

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

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // The time of leaving is the threshold that reloadOrUpdateViewModelsIfRequired later
            // compares against modification times.
            setNavigatedFromOn(DateTime.Now);
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Any picked result can change which copies belong to this list, so it forces a
                // full reload instead of the timestamp-based check.
                bool changed = false;

                if (parameters.ContainsKey(ItemPickedMessage.Projects))
                {
                    // The copy being edited comes from the ChecklistCopy parameter, and its links
                    // of the given type are replaced by the picked ids. The other two branches do
                    // the same for elements and plots.
                    updateLinks(parameters.RequireValue<Guid?>(NavigationParameterName.ChecklistCopy),
                        LinkedToType.VELDATIX_PROJECT, parameters.RequireValue<IEnumerable<Guid?>>(ItemPickedMessage.Projects));

                    changed = true;
                }

                if (parameters.ContainsKey(ItemPickedMessage.Elements))
                {
                    updateLinks(parameters.RequireValue<Guid?>(NavigationParameterName.ChecklistCopy),
                        LinkedToType.VELDATIX_ELEMENT, parameters.RequireValue<IEnumerable<Guid?>>(ItemPickedMessage.Elements));

                    changed = true;
                }

                if (parameters.ContainsKey(ItemPickedMessage.Plots))
                {
                    updateLinks(parameters.RequireValue<Guid?>(NavigationParameterName.ChecklistCopy),
                        LinkedToType.VELDATIX_PLOT, parameters.RequireValue<IEnumerable<Guid?>>(ItemPickedMessage.Plots));

                    changed = true;
                }

                if (changed)
                {
                    reloadViewModels();
                }
                else
                {
                    reloadOrUpdateViewModelsIfRequired();
                }
            });
        }

        public virtual void OnPageAppearing()
        {
            // The reload check runs before subscribing, so a ProjectUpdated event can't fire while
            // the first reload is still running.
            Essentials.LoggedMethodRunner.TryCatchMethod(reloadOrUpdateViewModelsIfRequired);
            subscribeToEvents();
        }

        public void OnPageDisappearing()
        {
            // Unsubscribing stops ProjectUpdated from rebuilding a hidden page, and the timestamp
            // lets changes made meanwhile be found on return.
            setNavigatedFromOn(DateTime.Now);
            unsubscribeFromEvents();
        }

        protected IViewModelEssentials Essentials { get; }
        /// <summary>
        /// These protected fields scope every query and are passed on to the creation page. This
        /// class reads them but never assigns them.
        /// </summary>
        protected Guid? ProjectId;
        protected LinkedToType LinkedToType;
        protected Guid? LinkedToId;
        protected readonly INavigationService NavigationService;
        protected string Signer;
        protected string EmailSigner;
        private readonly IChecklistCopyLinkRepository _checklistCopyLinkRepository;
        private readonly IDeletedChecklistCopyLinkRepository _deletedChecklistCopyLinkRepository;
        private readonly IChecklistCopyRepository _checklistCopyRepository;
        private readonly IChecklistRepository _checklistRepository;
        private readonly IUserSettingsRepository _userSettingsRepository;
        private readonly ILinkHelper _linkHelper;
        private readonly IChecklistCopyViewModelFactory _checklistCopyViewModelFactory;
        private readonly IChecklistFilterService _checklistFilterService;
        private readonly IEventSubscriber _eventSubscriber;

        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        private string _searchFilter;
        private string _searchPlaceholder;
        private string _filterText;
        private bool _isFilterTextEnabled;
        private bool _isAddButtonVisible;
        /// <summary>
        /// Set only by reloadViewModels, so the first appearance or navigation always triggers a
        /// full load.
        /// </summary>
        private bool _areViewModelsInitiallyLoaded;
        /// <summary>
        /// Null means no pending check. It is set on leaving, and by item view models through the
        /// callback given in getViewModel, and it is cleared after a reload or update.
        /// </summary>
        private DateTime? _navigatedFromOn;
        private UserSettings _userSettings;

        private const int _pageSize = 50;
        /// <summary>
        /// The full filtered list in Idx order. The groups show only its first page plus any pages
        /// added by loadMore or items inserted by updateViewModels.
        /// </summary>
        private IEnumerable<ChecklistCopy> _checklistCopies = new List<ChecklistCopy>();

        /// <summary>
        /// Makes the links of one copy and one LinkedToType match linkedToIds. For example, with
        /// existing links to A and B and picked A and C, AddLink runs for A and C, tombstones for A
        /// and C are cleared, and B is moved to the deleted repository.
        /// </summary>
        private void updateLinks(Guid? checklistCopyId, LinkedToType linkedToType, IEnumerable<Guid?> linkedToIds)
        {
            // This snapshot is taken before any AddLink call, so the removal loop only looks at
            // links that existed before this call.
            var checklistCopyLinks = _checklistCopyLinkRepository
                .FindSet(x => x.LinkedToType == linkedToType && x.ChecklistCopyId == checklistCopyId)
                .ToList();

            //// Add new links and remove potential deleted entries
            foreach (var linkedToId in linkedToIds)
            {
                _checklistCopyLinkRepository.AddLink(checklistCopyId, linkedToType, linkedToId);

                // A tombstone left for an id that is now picked again is removed, so the link is
                // no longer recorded as deleted.
                var deletedChecklistCopyLinks = _deletedChecklistCopyLinkRepository
                    .FindSet(x => x.ChecklistCopyId == checklistCopyId && x.LinkedToType == linkedToType && x.LinkedToId == linkedToId)
                    .ToList();

                _deletedChecklistCopyLinkRepository.DeleteSet(deletedChecklistCopyLinks);
            }

            //// Remove outdated entries
            foreach (var checklistCopyLink in checklistCopyLinks)
            {
                // True when no picked id matches this link. With an empty picked list, All returns
                // true, so every existing link of this type is removed.
                var all = linkedToIds.All(x => x != checklistCopyLink.LinkedToId);

                if (all)
                {
                    // Mapster copies the link's fields into a tombstone that is marked Deleted
                    // before it is stored. After that, the live link is deleted.
                    var deletedChecklistCopyLink = checklistCopyLink.Adapt<DeletedChecklistCopyLink>();
                    deletedChecklistCopyLink.ModificationStatus = ModificationStatus.Deleted;
                    _deletedChecklistCopyLinkRepository.Insert(deletedChecklistCopyLink);
                    _checklistCopyLinkRepository.Delete(checklistCopyLink);
                }
            }
        }

        /// <summary>
        /// Checks run in a fixed order: first load, then no pending timestamp, then user settings
        /// changed since leaving (full reload, since filters may differ), then newer copies
        /// (incremental update). For example, if the page was left at 10:00, the settings changed
        /// at 09:50 and the newest copy at 10:05, this calls updateViewModels(10:00).
        /// </summary>
        private void reloadOrUpdateViewModelsIfRequired()
        {
            //// This the sometimes called when the first tab is not visible, because of the tab changed event. Therefore theses are extra checks necessary

            if (!_areViewModelsInitiallyLoaded)
            {
                reloadViewModels();
                return;
            }

            if (_navigatedFromOn == null)
            {
                return;
            }

            // Settings are re-read from the repository so changes saved elsewhere while this page
            // was hidden are seen here.
            getUserSettings();

            if (_userSettings.LastModified > _navigatedFromOn)
            {
                reloadViewModels();

                _navigatedFromOn = null;
                return;
            }

            // The newest LastModified among copies whose ProjectId matches ProjectId. If there are
            // none, the value is null and the lifted comparison below is false, so
            // _navigatedFromOn stays set.
            var lastEntityLastModified = _checklistCopyRepository
            .FindSet(x => x.ProjectId == ProjectId)
                .OrderBy(x => x.LastModified)
                .LastOrDefault()?.LastModified;

            if (lastEntityLastModified > _navigatedFromOn)
            {
                updateViewModels(_navigatedFromOn);

                _navigatedFromOn = null;
            }
        }

        private void reloadViewModels()
        {
            // Groups are built in a local list first so the bound collection changes only once,
            // through ResetCollection.
            var groups = new List<ChecklistCopyViewModelGroup>();

            _checklistCopies = getCheckListCopies();
            // ToList fixes the filtered result, so later paging and the incremental comparisons
            // don't run the queries again.
            _checklistCopies = filterChecklistCopies(_checklistCopies).ToList();

            // Only the first 50 copies in Idx order are shown. GroupBy keeps keys in order of
            // first appearance, so groups follow the Idx of their first item.
            foreach (var groupItems in _checklistCopies.Take(_pageSize).GroupBy(x => x.ChecklistCode))
            {
                var group = getChecklistCopyViewModelGroup(groupItems.Key);

                foreach (var item in groupItems)
                {
                    addViewModelAtRightPosition(getViewModel(item), group);
                }

                groups.Add(group);
            }

            ChecklistCopyViewModelGroups.ResetCollection(groups);

            _areViewModelsInitiallyLoaded = true;
        }

        /// <summary>
        /// Adds up to 50 copies that come after the copy with SystemId from in _checklistCopies. If
        /// from is at index 49 of 120 copies, indices 50 to 99 are tried. Nothing happens when from
        /// isn't in the list.
        /// </summary>
        private void loadViewModels(Guid? from)
        {
            var firstChecklistCopy = _checklistCopies.FirstOrDefault(x => x.SystemId == from);
            if (firstChecklistCopy == null)
            {
                return;
            }

            var loadedNewItems = 0;
            // The +1 starts the walk just after the anchor copy itself.
            var currentIndex = _checklistCopies.ToListOrSelf().IndexOf(firstChecklistCopy) + 1;

            while (loadedNewItems < _pageSize && currentIndex < _checklistCopies.Count())
            {
                firstChecklistCopy = _checklistCopies.ElementAt(currentIndex);
                currentIndex++;

                // Copies already shown, for example inserted earlier by updateViewModels, are
                // skipped and don't count toward the page size.
                if (ChecklistCopyViewModelGroups.Any(group => group.Any(x => x.Entity.SystemId == firstChecklistCopy.SystemId)))
                {
                    continue;
                }

                var checklistCopyViewModelGroup = ChecklistCopyViewModelGroups.FirstOrDefault(x => x.Key == firstChecklistCopy.ChecklistCode)
                                                  ?? getChecklistCopyViewModelGroup(firstChecklistCopy.ChecklistCode);

                // A group just created by getChecklistCopyViewModelGroup is empty, so this test
                // adds it to the collection before its first item is inserted.
                if (checklistCopyViewModelGroup.IsNullOrEmpty())
                {
                    ChecklistCopyViewModelGroups.Add(checklistCopyViewModelGroup);
                }

                addViewModelAtRightPosition(getViewModel(firstChecklistCopy), checklistCopyViewModelGroup);

                loadedNewItems++;
            }
        }

        /// <summary>
        /// Three sources: the project deep-filter path, the link helper's deep ids for other types
        /// at that level, or the direct links of this exact type and id.
        /// </summary>
        private IEnumerable<ChecklistCopy> getCheckListCopies()
        {
            IEnumerable<Guid?> checklistCopyIds;

            if (LinkedToType == LinkedToType.VELDATIX_PROJECT
                && _userSettings.ChecklistFilterLevel == ChecklistFilterLevelType.WITH_PLANNINGSTREETS_WITH_DISTRIBUTIONS)
            {
                // Every copy whose ProjectId equals LinkedToId, collected as a hash set so ids can
                // be removed in place.
                var position1ChecklistCopyIds = _checklistCopyRepository
                    .FindSet(x => x.ProjectId == LinkedToId)
                    .Select(x => x.SystemId)
                    .ToHashSet_();

                //// DistributionContextPlot position-items should be removed (shown in Distribution-Context on Map)
                var projectChecklistCopyLinks =
                    _checklistCopyLinkRepository.FindSetByField<ChecklistCopyLink, Guid?>(nameof(ChecklistCopyLink.ChecklistCopyId),
                        position1ChecklistCopyIds);

                // For example, if the project has copies X, Y and Z and Y has a VELDATIX_POSITION
                // link, only X and Z remain.
                position1ChecklistCopyIds.RemoveWhere(x => projectChecklistCopyLinks.Any(y => y.LinkedToType == LinkedToType.VELDATIX_POSITION && y.ChecklistCopyId == x));

                return _checklistCopyRepository.FindSetByField<ChecklistCopy, Guid?>(nameof(ChecklistCopy.SystemId), position1ChecklistCopyIds)
                    .ToList()
                    .OrderBy(x => x.Idx);
            }
            
            // At the deep filter level, the link helper walks from the linked entity, and the flag
            // is true only when the linked type is a position. At other levels, only copies
            // directly linked to this exact type and id count.
            checklistCopyIds = _userSettings.ChecklistFilterLevel == ChecklistFilterLevelType.WITH_PLANNINGSTREETS_WITH_DISTRIBUTIONS
                ? _linkHelper.GetDeepEntityIdsByType<ChecklistCopy>(new LinkedTo(LinkedToType, LinkedToId).ToISystemId(), LinkedToType == LinkedToType.VELDATIX_POSITION)
                : _checklistCopyLinkRepository.FindSet(x => x.LinkedToType == LinkedToType && x.LinkedToId == LinkedToId).Select(x => x.ChecklistCopyId);

            // The loaded set is materialised and then ordered by Idx. That order drives both
            // paging and group order.
            return _checklistCopyRepository
                .FindSetByField<ChecklistCopy, Guid?>(nameof(ChecklistCopy.SystemId), checklistCopyIds)
                .ToList()
                .OrderBy(x => x.Idx);
        }

        private IEnumerable<ChecklistCopy> filterChecklistCopies(IEnumerable<ChecklistCopy> checklistCopies)
        {
            //// Filter for checklist filter level
            (IsFilterTextEnabled, FilterText) = _checklistFilterService.GetFilterTextFromUserSetting(_userSettings, ChecklistCopyFilterPopupPageViewModel.ChecklistFilterLevelDictionary);

            //// Filter for checklist status
            var checklistCopyFilterStatuses = _userSettings.GetChecklistCopyFilterStatuses();

            // An empty or null status list means every status is kept.
            if (!checklistCopyFilterStatuses.IsNullOrEmpty())
            {
                checklistCopies = checklistCopies.Where(x => checklistCopyFilterStatuses.Contains(x.Status));
            }

            //// Filter for free text
            if (string.IsNullOrEmpty(SearchFilter))
            {
                return checklistCopies;
            }

            // Matching is a case-insensitive substring test. For example, the search "Abn" matches
            // the code "ABN-01" because "abn-01" contains "abn".
            string filterInLowerCase = SearchFilter.ToLower();

            // The query is returned lazily, and callers materialise it with ToList.
            return checklistCopies.Where(x => containsFilter(x.ChecklistCode, filterInLowerCase) || containsFilter(x.Description, filterInLowerCase));
        }

        private ChecklistCopyViewModelGroup getChecklistCopyViewModelGroup(string checklistCode)
        {
            // The first checklist with this code supplies the group's display name.
            var checklistDescription = _checklistRepository.FindSet(x => x.Code == checklistCode).FirstOrDefault()?.Description;

            return new ChecklistCopyViewModelGroup(checklistCode, checklistDescription);
        }

        private ChecklistCopyViewModel getViewModel(ChecklistCopy checklistCopy)
        {
            // The factory receives whether the copy's status differs from DONE, and receives
            // setNavigatedFromOn as a callback so the item can stamp the leave time.
            return _checklistCopyViewModelFactory.GetChecklistCopyViewModel(checklistCopy, NavigationService, checklistCopy.Status != ChecklistCopyStatusType.DONE, setNavigatedFromOn);
        }

        private void removeViewModel(Guid? id)
        {
            // The id is removed from every group, because the code of an updated copy may differ
            // from the group it sits in. Groups left empty stay until removeEmptyViewModelGroups
            // runs.
            foreach (var checklistCopyViewModelGroup in ChecklistCopyViewModelGroups)
            {
                var itemsToRemove = checklistCopyViewModelGroup.Where(x => x.Entity.SystemId == id).ToList();

                checklistCopyViewModelGroup.RemoveRange(itemsToRemove);
            }
        }

        private void removeEmptyViewModelGroups()
        {
            // The index moves forward only when nothing was removed, because a removal shifts the
            // next group into the same index.
            for (int checklistCopyViewModelGroupIdx = 0; checklistCopyViewModelGroupIdx < ChecklistCopyViewModelGroups.Count;)
            {
                var checklistGroupViewModel = ChecklistCopyViewModelGroups.ElementAt(checklistCopyViewModelGroupIdx);

                if (checklistGroupViewModel.IsNullOrEmpty())
                {
                    ChecklistCopyViewModelGroups.Remove(checklistGroupViewModel);
                    continue;
                }

                checklistCopyViewModelGroupIdx++;
            }
        }

        /// <summary>
        /// Rebuilds only the changes since lastModifiedAfter. Copies that fell out of the result
        /// are dropped, and each copy modified after the threshold is removed and inserted again as
        /// a fresh view model, even if it lay beyond the loaded page.
        /// </summary>
        private void updateViewModels(DateTime? lastModifiedAfter)
        {
            //// This method is quite optimized, but could lead to better performance remix the entire list

            var checklistCopies = getCheckListCopies();
            checklistCopies = filterChecklistCopies(checklistCopies).ToList();

            //// Remove outdated items
            foreach (var checklistCopy in _checklistCopies.Where(x => checklistCopies.All(y => y.SystemId != x.SystemId)).ToList())
            {
                removeViewModel(checklistCopy.SystemId);
            }

            _checklistCopies = checklistCopies;

            //// Add or update existing items
            foreach (var checklistCopy in _checklistCopies.Where(x => x.LastModified > lastModifiedAfter))
            {
                var checklistCopyViewModelGroup = ChecklistCopyViewModelGroups.FirstOrDefault(x => x.Key == checklistCopy.ChecklistCode)
                    ?? getChecklistCopyViewModelGroup(checklistCopy.ChecklistCode);

                // A group new to the collection is added. For an existing group, any old view
                // model of this copy is removed first so it isn't shown twice.
                if (ChecklistCopyViewModelGroups.All(x => x.Key != checklistCopy.ChecklistCode))
                {
                    ChecklistCopyViewModelGroups.Add(checklistCopyViewModelGroup);
                }
                else
                {
                    removeViewModel(checklistCopy.SystemId);
                }

                addViewModelAtRightPosition(getViewModel(checklistCopy), checklistCopyViewModelGroup);
            }

            // Removals above can leave groups with no items, and these are dropped last.
            removeEmptyViewModelGroups();
        }

        private void addViewModelAtRightPosition(ChecklistCopyViewModel checklistCopyViewModel, ChecklistCopyViewModelGroup checklistCopyViewModelGroup)
        {
            // The base class computes the position from its comparison, which keeps each group
            // sorted as items arrive one at a time.
            var insertIndex = GetInsertIndex(checklistCopyViewModel, checklistCopyViewModelGroup);

            checklistCopyViewModelGroup.Insert(insertIndex, checklistCopyViewModel);
        }

        private bool containsFilter(string value, string filter)
        {
            // Null or empty fields never match, and the filter passed in is already lowercase.
            return !string.IsNullOrEmpty(value) && value.ToLower().Contains(filter);
        }

        private void navigateToChecklistCopyCreationPage()
        {
            // The new copy is scoped to the same project and linked entity as this list, and the
            // signer values are passed through.
            var parameters = new NavigationParameters().
                Add(NavigationParameterName.Project, ProjectId)
                .Add(NavigationParameterName.LinkedToType, LinkedToType)
                .Add(NavigationParameterNameBase.SystemId, LinkedToId)
                .Add(NavigationParameterName.Signer, Signer)
                .Add(NavigationParameterName.EmailSigner, EmailSigner);

            NavigationService.NavigateAsync(UiExperience.ChecklistCopyCreationPopupPage.ToString(), parameters);
        }

        private void openFilterPopup()
        {
            // No parameters are passed. When this page reappears, a full reload happens if the
            // stored user settings were modified after the page was left.
            NavigationService.NavigateAsync(UiExperience.ChecklistCopyFilterPopupPage.ToString());
        }

        private void getUserSettings()
        {
            // Only the first stored settings record is used. A default instance stands in when
            // none exists.
            _userSettings = _userSettingsRepository.FindAll().FirstOrDefault() ?? new UserSettings();
        }

        private void setNavigatedFromOn(DateTime? value)
        {
            _navigatedFromOn = value;
        }

        private void subscribeToEvents()
        {
            // While the page is visible, every ProjectUpdated event triggers a full reload.
            _eventSubscriber.SubscribeToEvent<ProjectUpdated>(reloadViewModels);
        }

        private void unsubscribeFromEvents()
        {
            _eventSubscriber.UnsubscribeFromEvent<ProjectUpdated>();
        }

        private void loadMore()
        {
            // The anchor is the last item in display order, which may sit before later Idx
            // positions already shown. loadViewModels skips those already shown.
            var lastViewModel = ChecklistCopyViewModelGroups.LastOrDefault()?.LastOrDefault();

            if (lastViewModel == null)
            {
                return;
            }

            loadViewModels(lastViewModel.Entity.SystemId);
        }
    }
}
