/*
 * Shows the get orders of one project as an ordered, filtered list of item view models. Initialize
 * reads the project from the navigation parameters; after that, navigation, refresh and subscribed
 * events rebuild the list by querying the repository and applying the stored status filter and the
 * search text. A vendor pick creates a new local gathering order, and the list is then reloaded.
 * On tablets it also auto-selects an item and opens its details unless a popup is open, and it
 * keeps a breadcrumb title. The project must be set before any reload, because the query reads its
 * SystemId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Replicators;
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
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    /// <summary>
    /// Prism calls Initialize, the navigation handlers and the appearance handlers through the
    /// implemented interfaces. The base class supplies GetInsertIndex, which places each item view
    /// model in order.
    /// </summary>
    public class GetOrdersPageViewModel : ComparableOverviewViewModelBase<GetOrderViewModel>, IInitialize, INavigatedAware, IPageAppearanceAware
    {
        private readonly EmbeddedResources       _res = EmbeddedResources.Instance;
        private readonly IViewModelEssentials    _essentials;
        private readonly INavigationService      _navigationService;
        private readonly IProjectRepository      _projectRepository;
        private readonly IGetOrderRepository     _getOrderRepository;
        private readonly IVendorRepository       _vendorRepository;
        private readonly IUserSettingsRepository _userSettingsRepository;
        /// <summary>
        /// Lazy, so the replicator is resolved only when a refresh first runs.
        /// </summary>
        private readonly Lazy<IAppMainReplicator>  _mainReplicator;
        private readonly IGetOrderViewModelFactory _getOrderViewModelFactory;
        private readonly IGetOrderFilterService    _getOrderFilterService;
        private readonly IBreadcrumbService        _breadcrumbService;
        private readonly IEventSubscriber          _eventSubscriber;
        private string                         _searchFilter;
        private string                         _searchPlaceholder;
        private GetOrderViewModel              _selectedViewModel;
        /// <summary>
        /// After a reload this holds a materialized List of the filtered orders; onAfterDelete
        /// casts it to IList to remove entries.
        /// </summary>
        private IEnumerable<GetOrder>          _getOrders = new List<GetOrder>();
        private string                         _filterText;
        private bool                           _isFilterTextEnabled;
        private UserSettings                   _userSettings;
        private string                         _titleTablet;
        private Project                        _project;
        /// <summary>
        /// These two flags block auto-selection on tablets while the filter or vendor popup is
        /// open. The matching FilterUpdated or VendorPicked event clears them.
        /// </summary>
        private bool                           _isFilterPopupOpen;
        private bool                           _isVendorPickerOpen;
        /// <summary>
        /// Guid.Empty means no breadcrumb has been pushed yet; updateTabletTitle decides between
        /// push and update from this value.
        /// </summary>
        private Guid                           _breadcrumbId;

        /// <summary>
        /// A reload replaces the contents in one step, while single-order updates edit the
        /// collection in place.
        /// </summary>
        public RangeObservableCollection<GetOrderViewModel> GetOrderViewModels { get; } = new RangeObservableCollection<GetOrderViewModel>();

        public GetOrdersPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IProjectRepository projectRepository, IGetOrderRepository getOrderRepository, IVendorRepository vendorRepository,
                                      IUserSettingsRepository userSettingsRepository,
                                      Lazy<IAppMainReplicator> mainReplicator, IGetOrderViewModelFactory getOrderViewModelFactory, IRefreshServiceFactory refreshServiceFactory,
                                      IGetOrderFilterService getOrderFilterService, IBreadcrumbService breadcrumbService, IEventSubscriber eventSubscriber)
        {
            _essentials              = viewModelEssentials;
            _navigationService       = navigationService;
            _projectRepository       = projectRepository;
            _getOrderRepository      = getOrderRepository;
            _vendorRepository        = vendorRepository;
            _userSettingsRepository  = userSettingsRepository;
            _mainReplicator          = mainReplicator;
            _getOrderViewModelFactory = getOrderViewModelFactory;
            _getOrderFilterService     = getOrderFilterService;
            _breadcrumbService         = breadcrumbService;
            _eventSubscriber = eventSubscriber;

            AddCommand = viewModelEssentials.CommandFactory.CreateCommand(pickVendor);
            FilterCommand = viewModelEssentials.CommandFactory.CreateCommand(openFilterPopup);
            IsUwp = viewModelEssentials.DeviceService.RuntimePlatform == RuntimePlatform.UWP;
            // The refresh service calls refresh and then onAfterRefresh. Its name is the type name
            // without "ViewModel", here "GetOrdersPage".
            RefreshService = refreshServiceFactory.GetRefreshService(refresh, onAfterRefresh, GetType().Name.Replace("ViewModel", ""));
            SearchPlaceholder = _res.msgSearchGetOrders;
        }

        public DelegateCommand AddCommand { get; }
        public DelegateCommand FilterCommand { get; }

        public bool IsUwp { get; }

        public IRefreshService RefreshService { get; }

        public string SearchFilter
        {
            get => _searchFilter;
            set
            {
                // The list reloads on every set, even if the value is unchanged, because
                // SetProperty's result is ignored. Clearing the text restores the default
                // placeholder.
                SetProperty(ref _searchFilter, value);
                if (string.IsNullOrEmpty(_searchFilter))
                {
                    SearchPlaceholder = _res.msgSearchGetOrders;
                }

                reloadViewModels();
            }
        }

        public string SearchPlaceholder
        {
            get => _searchPlaceholder;
            set => SetProperty(ref _searchPlaceholder, value);
        }

        public GetOrderViewModel SelectedViewModel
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

        public void Initialize(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // With no project parameter, _project keeps its previous value, which is null on
                // first use.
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
            // The breadcrumb is dropped only when leaving by back navigation; forward navigation
            // keeps it for the return.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                _breadcrumbService.Remove(_breadcrumbId);
            }
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // On phones the vendor picker comes back through navigation parameters. The order
                // is created before the reload so it shows up in the new list.
                if (parameters.ContainsKey(ItemPickedMessage.Vendor))
                {
                    addGetOrder(parameters.GetValue<int?>(ItemPickedMessage.Vendor));
                }

                reloadViewModels();
                setSelectedViewModel();
            });
        }

        public void OnPageAppearing()
        {
            // Event subscriptions exist only while the page is visible and are removed in
            // OnPageDisappearing.
            subscribeToEvents();
        }

        public void OnPageDisappearing()
        {
            unsubscribeFromEvents();
        }

        /// <summary>
        /// Phones never focus an item. On a tablet with an empty list, this returns a non-editable
        /// placeholder view model with a fresh Guid that is never inserted into the repository or
        /// the list.
        /// </summary>
        private GetOrderViewModel getViewModelToFocus()
        {
            if (!AppDevice.IsTablet())
            {
                return null;
            }

            if (!GetOrderViewModels.Any())
            {
                var dummyGetOrder = new GetOrder { SystemId = Guid.NewGuid() };
                var dummyViewModel = getViewModel(dummyGetOrder);
                dummyViewModel.IsEditable = false;
                return dummyViewModel;
            }

            return GetOrderViewModels.First();
        }

        private void reloadViewModels()
        {
            // Query by project, apply the status and search filters, then call ToList. This makes
            // later enumerations reuse one result instead of rerunning the deferred query, and it
            // makes the cast in onAfterDelete hold.
            _getOrders = _getOrderRepository.FindSet(x => x.ProjectId == _project.SystemId);
            _getOrders = filterGetOrders(_getOrders);
            _getOrders = _getOrders.ToList();

            var viewModels = new List<GetOrderViewModel>();
            foreach (var getOrder in _getOrders)
            {
                addViewModelAtRightPosition(getViewModel(getOrder), viewModels);
            }
            
            GetOrderViewModels.ResetCollection(viewModels);
        }

        private void updateViewModel(Guid? id)
        {
            // A null or empty id is ignored, and so is an id the repository no longer has.
            if (id.IsNullOrEmpty())
            {
                return;
            }

            if (!_getOrderRepository.TryGetById(id, out var updatedGetOrder))
            {
                return;
            }

            // The old entry is removed first. It is added back only if the updated order still
            // passes the filters, so an order whose status leaves the filter drops out of the
            // list. _getOrders is not changed here.
            GetOrderViewModels.Remove(x => x.Entity.SystemId == id);

            IEnumerable<GetOrder> gatheringOrders = new List<GetOrder> { updatedGetOrder };
            gatheringOrders = filterGetOrders(gatheringOrders);
            foreach(var gatheringOrder in gatheringOrders)
            {
                addViewModelAtRightPosition(getViewModel(gatheringOrder), GetOrderViewModels);
            }
        }

        private IEnumerable<GetOrder> filterGetOrders(IEnumerable<GetOrder> getOrders)
        {
            // User settings are re-read on every call, and FilterText and IsFilterTextEnabled are
            // refreshed as a side effect.
            getUserSettings();
            (IsFilterTextEnabled, FilterText) = _getOrderFilterService.GetFilterTextFromUserSetting(_userSettings);

            var filterStatuses = _userSettings.GetGetOrderFilterStatuses();
            // An empty or null status list means no status filter.
            if (!filterStatuses.IsNullOrEmpty())
            {
                getOrders = getOrders.Where(x => filterStatuses.Contains(x.Status));
            }

            if (string.IsNullOrEmpty(SearchFilter))
            {
                return getOrders;
            }

            // Matching is case-insensitive because both sides are lower-cased. For example, search
            // "AB" matches No "xab12" or a VendorName containing "ab".
            var filterInLowerCase = SearchFilter.ToLower();
            return getOrders.Where(x => containsFilter(x.No, filterInLowerCase) || containsFilter(x.VendorName, filterInLowerCase));
        }

        private GetOrderViewModel getViewModel(GetOrder getOrder)
        {
            // The third argument is true only for orders in Gathering status.
            return _getOrderViewModelFactory.GetGetOrderViewModel(getOrder, _navigationService, getOrder.Status == GetOrderStatusType.Gathering, onAfterDelete, updateTabletTitle);
        }

        private void removeViewModel(Guid? id)
        {
            var viewModel = GetOrderViewModels.FirstOrDefault(x => x.Entity.SystemId == id);
            if (viewModel != null)
            {
                GetOrderViewModels.Remove(viewModel);
            }
        }

        private void addViewModelAtRightPosition(GetOrderViewModel viewModel, IList<GetOrderViewModel> viewModels)
        {
            // The list is built in order one item at a time, so it never needs a separate sort.
            var idx = GetInsertIndex(viewModel, viewModels);
            viewModels.Insert(idx, viewModel);
        }

        /// <summary>
        /// Deleted orders are looked up by Idx, not SystemId. If no loaded order has that Idx,
        /// nothing changes.
        /// </summary>
        private void onAfterDelete(int? idx)
        {
            var getOrder = _getOrders.FirstOrDefault(x => x.Idx == idx);
            if (getOrder == null)
            {
                return;
            }

            removeViewModel(getOrder.SystemId);
            ((IList<GetOrder>)_getOrders).Remove(getOrder);
        }

        private bool containsFilter(string value, string filter)
        {
            // A null or empty field never matches, so an order with no vendor name can still match
            // on No.
            return !string.IsNullOrEmpty(value) && value.ToLower().Contains(filter);
        }

        private void updateTabletTitle(string title)
        {
            if (!AppDevice.IsTablet())
            {
                return;
            }

            // The first title pushes a new breadcrumb and keeps its id; later titles update that
            // same entry.
            if (_breadcrumbId == Guid.Empty)
            {
                var path = _breadcrumbService.PushAndGetPath(GetType().Name, title);
                _breadcrumbId = path.Item1;
                TitleTablet = path.Item2;
                return;
            }
            else
            {
                TitleTablet = _breadcrumbService.UpdateAndGetPath(_breadcrumbId, title);
            }
        }

        private async Task refresh()
        {
            // The repository is pulled into first, so the reload sees the replicated orders.
            await _mainReplicator.Value.PullGetOrdersAsync(_project);
            reloadViewModels();
        }

        private void onAfterRefresh(LoadingResult loadingResult)
        {
            setSelectedViewModel();
        }

        private void pickVendor()
        {
            // On a tablet the picker opens in the side pane through an event, and the open flag
            // stops auto-selection until VendorPicked arrives. On a phone it is pushed as a page,
            // and the pick returns through OnNavigatedTo.
            var page = UiExperience.VendorPickerPopup.ToString();
            if (AppDevice.IsTablet())
            {
                _isVendorPickerOpen = true;
                _essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(new NavigationInfo { UiExperience =  page});
                return;
            }

            _navigationService.NavigateAsync(page);
        }

        private void openFilterPopup()
        {
            var page = UiExperience.GetOrderFilterPopupPage.ToString();
            if (AppDevice.IsTablet())
            {
                _isFilterPopupOpen = true;
                _essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(new NavigationInfo { UiExperience =  page});
                return;
            }

            _navigationService.NavigateAsync(page);
        }

        private void getUserSettings()
        {
            // Uses the first stored settings record, or defaults if none exist.
            _userSettings = _userSettingsRepository.FindAll().FirstOrDefault() ?? new UserSettings();
        }

        private void navigateToDetails(GetOrderViewModel viewModel)
        {
            if (!AppDevice.IsTablet())
            {
                return;
            }

            // Opening details on a tablet fills the detail pane next to the list.
            viewModel.NavigateToDetailsCommand.Execute();
        }

        private void addGetOrder(int? vendorIdx)
        {
            // The new order is local, in Gathering status and dated now. It is inserted with
            // InsertOptions.DontSave, and the list is not reloaded here, so callers reload
            // afterwards.
            var vendor = _vendorRepository.GetByIdx(vendorIdx);
            var getOrder = new GetOrder
            {
                SystemId    = Guid.NewGuid(),
                ProjectId   = _project.SystemId,
                OrderDate   = DateTime.Now,
                Status      = GetOrderStatusType.Gathering,
                VendorNo    = vendor.No,
                VendorName  = vendor.Name,
                IsLocal     = true
            };
            _getOrderRepository.Insert(getOrder, InsertOptions.DontSave);
        }

        private void setSelectedViewModel()
        {
            // Skipped on phones and while a tablet popup is open, so the details pane does not
            // replace the popup.
            if (!AppDevice.IsTablet() || _isFilterPopupOpen || _isVendorPickerOpen)
            {
                return;
            }

            SelectedViewModel = getViewModelToFocus();
            navigateToDetails(SelectedViewModel);
        }

        private void subscribeToEvents()
        {
            _eventSubscriber.SubscribeToEvent<GetOrderPosted, Guid?>(id =>
            {
                updateViewModel(id);

                // If the posted order is no longer in the list, for example because its new status
                // is filtered out, focus moves to the first item or the placeholder, because the
                // focused item may have been removed.
                if (GetOrderViewModels.All(x => x.Entity.SystemId != id))
                {
                    setSelectedViewModel();
                }
            });

            // The vendor and filter events are subscribed only on tablets, but
            // unsubscribeFromEvents removes all three regardless of device.
            if (AppDevice.IsTablet())
            {
                _eventSubscriber.SubscribeToEvent<VendorPicked, INavigationParameters>(parameters =>
                {
                    _isVendorPickerOpen = false;

                    if (!parameters.ContainsKey(ItemPickedMessage.Vendor))
                    {
                        return;
                    }

                    addGetOrder(parameters.GetValue<int?>(ItemPickedMessage.Vendor));
                    reloadViewModels();
                    setSelectedViewModel();
                });
            }

            if (AppDevice.IsTablet())
            {
                _eventSubscriber.SubscribeToEvent<FilterUpdated>(() =>
                {
                    _isFilterPopupOpen = false;
                    reloadViewModels();
                    setSelectedViewModel();
                });
            }
        }

        private void unsubscribeFromEvents()
        {
            _eventSubscriber.UnsubscribeFromEvent<GetOrderPosted, Guid?>();
            _eventSubscriber.UnsubscribeFromEvent<FilterUpdated>();
            _eventSubscriber.UnsubscribeFromEvent<VendorPicked, INavigationParameters>();
        }
    }
}
