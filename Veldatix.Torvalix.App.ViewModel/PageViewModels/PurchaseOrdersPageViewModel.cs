/*
 * Lists the purchase orders for one project and vendor, both taken from navigation parameters, as
 * a searchable, ordered list. Orders that already have a created application not yet queued for
 * posting are hidden. On tablets, Initialize opens the details of the first order in the list.
 * While the page is shown, a tablet subscription to TabletGoBackwardsRequested navigates back the
 * requested number of pages; the subscription is made in OnPageAppearing and removed in
 * OnPageDisappearing.
 */
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.ReplicationObject;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System;
using Veldatix.Base.App.Service;
using Veldatix.Base.App.Service.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using ApplicationStatus = Veldatix.Torvalix.Shared.Model.Enums.ApplicationStatusType;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class PurchaseOrdersPageViewModel : ComparableOverviewViewModelBase<EntityViewModels.PurchaseOrderViewModel>, Prism.Navigation.IInitialize, IPageAppearanceAware
    {
        #region FIELDS

        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IPurchaseOrderRepository _purchaseOrderRepository;
        private readonly IApplicationRepository _applicationRepository;
        private readonly IMessageQueueChecker _messageQueueChecker;
        private readonly IPurchaseOrderViewModelFactory _purchaseOrderViewModelFactory;
        private readonly IEventSubscriber _eventSubscriber;
        private string _searchFilter;
        private string _searchPlaceholder;
        /// <summary>
        /// Together with _vendorNo, this selects which orders and applications are read; both are
        /// set in Initialize.
        /// </summary>
        private Guid? _projectId;
        private string _vendorNo;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        #endregion

        #region PROPERTIES

        public RangeObservableCollection<EntityViewModels.PurchaseOrderViewModel> PurchaseOrderViewModels { get; } = new RangeObservableCollection<EntityViewModels.PurchaseOrderViewModel>();

        #endregion

        #region CONSTRUCTORS

        public PurchaseOrdersPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IPurchaseOrderRepository purchaseOrderRepository, IApplicationRepository applicationRepository, IMessageQueueChecker messageQueueChecker, 
                                           IPurchaseOrderViewModelFactory purchaseOrderViewModelFactory, IEventSubscriber eventSubscriber)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _purchaseOrderRepository = purchaseOrderRepository;
            _applicationRepository = applicationRepository;
            _messageQueueChecker = messageQueueChecker;
            _purchaseOrderViewModelFactory = purchaseOrderViewModelFactory;
            _eventSubscriber = eventSubscriber;
            SearchPlaceholder = _res.msgSearchPurchaseOrders;
        }

        #endregion

        #region PROPERTIES

        public string SearchFilter
        {
            get => _searchFilter;
            set
            {
                SetProperty(ref _searchFilter, value);
                if (string.IsNullOrEmpty(_searchFilter))
                {
                    SearchPlaceholder = _res.msgSearchPurchaseOrders;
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
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without a Project parameter nothing is loaded; the vendor number is read without
                // its own check.
                if (!parameters.ContainsKey(NavigationParameterName.Project)) return;
                _projectId = parameters.GetValue<Guid?>(NavigationParameterName.Project);
                _vendorNo = parameters.GetValue<string>(NavigationParameterName.Vendor);

                // The list is rebuilt before choosing a view model to focus, because
                // GetViewModelToFocus reads the rebuilt collection.
                ReloadViewModels();
                if(!AppDevice.IsTablet()) return;

                var viewModelToFocus = GetViewModelToFocus();
                NavigateToDetails(viewModelToFocus);
            });
        }

        /// <summary>
        /// The subscription only exists while the page is visible, so back requests reach this page
        /// only when it is shown.
        /// </summary>
        public void OnPageAppearing()
        {
            SubscribeToEvents();
        }

        public void OnPageDisappearing()
        {
            UnsubscribeFromEvents();
        }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Returns null on phones, or when the list is empty, and NavigateToDetails then does
        /// nothing.
        /// </summary>
        private PurchaseOrderViewModel GetViewModelToFocus()
        {
            if (!AppDevice.IsTablet())
            {
                return null;
            }

            // The first view model in the list, whose position comes from GetInsertIndex, is the
            // one focused.
            return PurchaseOrderViewModels.FirstOrDefault();
        }

        private void ReloadViewModels()
        {
            var purchaseOrders = GetPurchaseOrders();
            purchaseOrders = FilterPurchaseOrders(purchaseOrders);
            var viewModels = new List<PurchaseOrderViewModel>();
            
            foreach (var purchaseOrder in purchaseOrders)
            {
                AddViewModelAtRightPosition(GetViewModel(purchaseOrder), viewModels);
            }

            PurchaseOrderViewModels.ResetCollection(viewModels);
        }

        private IEnumerable<PurchaseOrder> GetPurchaseOrders()
        {
            // Orders are materialized once, so the filter below runs against a fixed list.
            var purchaseOrders = _purchaseOrderRepository.FindSet(x => x.ProjectId == _projectId && x.VendorNo == _vendorNo).ToList();
            var applications = _applicationRepository.FindSet(x => x.ProjectId == _projectId && x.Status == ApplicationStatus.Created).ToList();
            // Created applications already queued for the Post command are removed, so they no
            // longer hide their order.
            applications = applications.Where(x => !_messageQueueChecker.IsQueued<Model.Models.Application>(x, ApplicationCommands.Post)).ToList();
            // An order is kept when no remaining application has its No. For example, order "PO1"
            // with a created, unqueued application is hidden; with a queued one it is shown; if no
            // applications remain, every order is shown.
            return purchaseOrders.Where(x => applications.All(y => y.PurchaseOrderNo != x.No));
        }

        private IEnumerable<PurchaseOrder> FilterPurchaseOrders(IEnumerable<PurchaseOrder> purchaseOrders)
        {
            if (string.IsNullOrEmpty(SearchFilter))
            {
                return purchaseOrders;
            }

            var filterInLowerCase = SearchFilter.ToLower();
            // Only the vendor name is searched, in lowercase, and orders with an empty name never
            // match.
            return purchaseOrders.Where(x => ContainsFilter(x.VendorName, filterInLowerCase));
        }

        private PurchaseOrderViewModel GetViewModel(PurchaseOrder purchaseOrder)
        {
            return _purchaseOrderViewModelFactory.GetPurchaseOrderViewModel(purchaseOrder, _navigationService);
        }

        private void AddViewModelAtRightPosition(PurchaseOrderViewModel viewModel, IList<PurchaseOrderViewModel> viewModels)
        {
            var insertIndex = GetInsertIndex(viewModel, viewModels);
            // Inserting at the index from GetInsertIndex keeps the local list ordered while it is
            // built.
            viewModels.Insert(insertIndex, viewModel);
        }

        private bool ContainsFilter(string value, string filter)
        {
            return !string.IsNullOrEmpty(value) && value.ToLower().Contains(filter);
        }

        private void NavigateToDetails(PurchaseOrderViewModel viewModel)
        {
            // Does nothing on phones or when there is no view model.
            if (!AppDevice.IsTablet() || viewModel == null)
            {
                return;
            }

            // Opens the details by running the view model's own details command.
            viewModel.NavigateToDetailsCommand.Execute();
        }

        private void SubscribeToEvents()
        {
            if (AppDevice.IsTablet())
            {
                // The event payload gives the page count; PurchaseLinesPageViewModel publishes 1
                // after creating an application.
                _eventSubscriber.SubscribeToEvent<TabletGoBackwardsRequested, int>(async noOfPages => await _navigationService.NavigateBack(noOfPages));
            }
        }

        private void UnsubscribeFromEvents()
        {
            // Unsubscribes on every platform, including phones, where no subscription was made.
            _eventSubscriber.UnsubscribeFromEvent<TabletGoBackwardsRequested, int>();
        }

        #endregion

        #endregion
    }
}
