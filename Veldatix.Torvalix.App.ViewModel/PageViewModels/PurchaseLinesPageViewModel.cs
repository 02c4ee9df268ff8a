/*
 * Shows the purchase lines of one purchase order, chosen by the SystemId navigation parameter, as
 * a searchable list ordered by the base class's GetInsertIndex. It also offers a command that
 * creates an application for that order. Initialize loads the order into _purchaseOrder, which
 * ReloadViewModels, GetViewModel and the command all read; if the parameter is missing, nothing is
 * loaded. After an application is created, tablets publish a go-back request for one page, which
 * PurchaseOrdersPageViewModel handles, while phones navigate back two pages directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Prism.Commands;
using Prism.Navigation;
using System;
using Veldatix.Base.App.Service;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.Model.Models;
using Prism.Events;
using Veldatix.Base.App.ViewModel;
using Veldatix.Base.App.Service.Other;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class PurchaseLinesPageViewModel : ComparableOverviewViewModelBase<EntityViewModels.PurchaseLineViewModel>, Prism.Navigation.IInitialize
    {
        #region FIELDS

        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IPurchaseOrderRepository _purchaseOrderRepository;
        private readonly IPurchaseLineRepository _purchaseLineRepository;
        private readonly Lazy<IAppMainReplicator> _mainReplicator;
        private readonly IPurchaseLineViewModelFactory _purchaseLineViewModelFactory;
        private string _searchFilter;
        private string _searchPlaceholder;
        /// <summary>
        /// Set only in Initialize, and needed by every reload, every view model creation and the
        /// create command.
        /// </summary>
        private PurchaseOrder _purchaseOrder;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        #endregion

        #region PROPERTIES

        public RangeObservableCollection<EntityViewModels.PurchaseLineViewModel> PurchaseLineViewModels { get; } = new RangeObservableCollection<EntityViewModels.PurchaseLineViewModel>();

        #endregion

        #region CONSTRUCTORS

        public PurchaseLinesPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IPurchaseOrderRepository purchaseOrderRepository, IPurchaseLineRepository purchaseLineRepository, Lazy<IAppMainReplicator> mainReplicator, IPurchaseLineViewModelFactory purchaseLineViewModelFactory)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _purchaseOrderRepository = purchaseOrderRepository;
            _purchaseLineRepository = purchaseLineRepository;
            _mainReplicator = mainReplicator;
            _purchaseLineViewModelFactory = purchaseLineViewModelFactory;

            // The command is built through the essentials' command factory from
            // CreateApplicationAsync.
            CreateApplicationCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(CreateApplicationAsync);
            SearchPlaceholder = _res.msgSearchPurchaseLines;
        }

        #endregion

        #region PROPERTIES

        public DelegateCommand CreateApplicationCommand { get; }

        public string SearchFilter
        {
            get => _searchFilter;
            set
            {
                // Every assignment rebuilds the list; clearing the filter also restores the
                // default placeholder.
                SetProperty(ref _searchFilter, value);
                if (string.IsNullOrEmpty(_searchFilter))
                {
                    SearchPlaceholder = _res.msgSearchPurchaseLines;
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
                // Without SystemId the order stays unset and the list stays empty.
                if(!parameters.ContainsKey(NavigationParameterNameBase.SystemId)) return;
                // The nullable Guid read from the parameters is passed to GetById to load the
                // order.
                var purchaseOrderId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);
                _purchaseOrder = _purchaseOrderRepository.GetById(purchaseOrderId);
                ReloadViewModels();
            });
        }

        #endregion

        #region PRIVATE METHODS

        private void ReloadViewModels()
        {
            // Only lines whose PurchaseOrderId equals the loaded order's SystemId are taken.
            var purchaseLines = _purchaseLineRepository.FindSet(x => x.PurchaseOrderId == _purchaseOrder.SystemId);
            purchaseLines = FilterPurchaseLines(purchaseLines);
            var viewModels = new List<PurchaseLineViewModel>();

            foreach (var purchaseLine in purchaseLines)
            {
                // Each view model is inserted at the index returned by GetInsertIndex, so the
                // local list is already in order when the loop ends.
                AddViewModelAtRightPosition(GetViewModel(purchaseLine), viewModels);
            }

            // The bound collection is reset once with the finished list.
            PurchaseLineViewModels.ResetCollection(viewModels);
        }
        
        private IEnumerable<PurchaseLine> FilterPurchaseLines(IEnumerable<PurchaseLine> purchaseLines)
        {
            if (string.IsNullOrEmpty(SearchFilter))
            {
                return purchaseLines;
            }

            var filterInLowerCase = SearchFilter.ToLower();
            // Only the description is searched, compared in lowercase, and lines with an empty
            // description never match.
            return purchaseLines.Where(x => ContainsFilter(x.Description, filterInLowerCase));
        }

        private PurchaseLineViewModel GetViewModel(PurchaseLine purchaseLine)
        {
            // The order's AmountsOnly flag is passed to every line view model built for this
            // order.
            return _purchaseLineViewModelFactory.GetPurchaseLineViewModel(purchaseLine, _navigationService, _purchaseOrder.AmountsOnly);
        }

        private void AddViewModelAtRightPosition(PurchaseLineViewModel viewModel, IList<PurchaseLineViewModel> viewModels)
        {
            var insertIndex = GetInsertIndex(viewModel, viewModels);
            viewModels.Insert(insertIndex, viewModel);
        }

        private bool ContainsFilter(string value, string filter)
        {
            return !string.IsNullOrEmpty(value) && value.ToLower().Contains(filter);
        }

        private async Task CreateApplicationAsync()
        {
            // CreateApplication is not awaited, and the toast is shown right after the call
            // returns.
            _mainReplicator.Value.CreateApplication(_purchaseOrder.SystemId);
            _essentials.NotificationService.ShowToastMessage(_res.msgApplicationIsCreated);

            // On tablets a TabletGoBackwardsRequested event with payload 1 is published;
            // PurchaseOrdersPageViewModel subscribes to it while visible and navigates back that
            // many pages.
            if (AppDevice.IsTablet())
            {
                _essentials.EventAggregator.GetEvent<TabletGoBackwardsRequested>().Publish(1);
            }
            else
            {
                // On phones the app goes back two pages directly.
                await _navigationService.NavigateBack(2);
            }
        }

        #endregion

        #endregion
    }
}
