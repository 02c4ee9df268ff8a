/*
 * Tabbed page view model for one get order. During Initialize it uses factories to build a header
 * view model plus lines and documents tab view models from the SystemId navigation parameter. On
 * phones the title is a breadcrumb path: setTitle pushes an entry and keeps its id, a
 * GetOrderPosted event refreshes that entry with the order number, and back navigation removes it.
 * On tablets all breadcrumb work is skipped. PostCommand asks the replicator to post only an
 * editable order that is still Open in the repository. The event subscription made in the
 * constructor is released in Dispose.
 */
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Threading.Tasks;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class GetOrderDetailsTabbedPageViewModel : BindableBase, IInitialize, INavigatedAware, IDisposable
    {
        #region memebers

        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IGetOrderRepository _getOrderRepository;
        /// <summary>
        /// Lazy, so the replicator is only resolved when an order is actually posted.
        /// </summary>
        private readonly Lazy<IAppMainReplicator> _mainReplicator;
        private readonly IGetOrderViewModelFactory _getOrderViewModelFactory;
        private readonly IGetOrderLinesTabViewModelFactory _getOrderLinesTabViewModelFactory;
        private readonly IGetOrderDocumentsTabViewModelFactory _getOrderDocumentsTabViewModelFactory;
        private readonly IBreadcrumbService _breadcrumbService;
        private readonly IEventSubscriber _eventSubscriber;

        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        private string _title;
        private GetOrderViewModel _getOrderViewModel;
        private GetOrderLinesTabViewModel _getOrderLinesTabViewModel;
        private GetOrderDocumentsTabViewModel _getOrderDocumentsTabViewModel;

        /// <summary>
        /// Set by setTitle. It stays Guid.Empty when no Title parameter arrived or on tablets, and
        /// that empty id is still what Remove and UpdateAndGetPath receive.
        /// </summary>
        private Guid _breadcrumbId;
        #endregion

        #region ctors

        public GetOrderDetailsTabbedPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService,
                IGetOrderRepository getOrderRepository, Lazy<IAppMainReplicator> mainReplicator,
                IGetOrderViewModelFactory getOrderViewModelFactory, IGetOrderLinesTabViewModelFactory getOrderLinesTabViewModelFactory,
                IGetOrderDocumentsTabViewModelFactory getOrderDocumentsTabViewModelFactory, IBreadcrumbService breadcrumbService, IEventSubscriber eventSubscriber)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _getOrderRepository = getOrderRepository;
            _mainReplicator = mainReplicator;
            _getOrderViewModelFactory = getOrderViewModelFactory;
            _getOrderLinesTabViewModelFactory = getOrderLinesTabViewModelFactory;
            _getOrderDocumentsTabViewModelFactory = getOrderDocumentsTabViewModelFactory;
            _breadcrumbService = breadcrumbService;
            _eventSubscriber = eventSubscriber;

            PostCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(postAsync);

            // Subscribing here means an event can arrive before Initialize; the handler's
            // null-conditional access tolerates a missing GetOrderViewModel.
            subscribeToEvents();
        }

        #endregion

        #region commands

        public DelegateCommand PostCommand { get; }

        #endregion

        #region properties

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public GetOrderViewModel GetOrderViewModel
        {
            get => _getOrderViewModel;
            set => SetProperty(ref _getOrderViewModel, value);
        }

        public GetOrderLinesTabViewModel GetOrderLinesTabViewModel
        {
            get => _getOrderLinesTabViewModel;
            set => SetProperty(ref _getOrderLinesTabViewModel, value);
        }

        public GetOrderDocumentsTabViewModel GetOrderDocumentsTabViewModel
        {
            get => _getOrderDocumentsTabViewModel;
            set => SetProperty(ref _getOrderDocumentsTabViewModel, value);
        }

        #endregion

        #region methods

        public void Initialize(INavigationParameters parameters) =>
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                    return;

                // The title is only pushed when the caller supplies one. Otherwise no breadcrumb
                // entry exists for this page.
                if (parameters.ContainsKey(NavigationParameterNameBase.Title))
                    setTitle(parameters.GetValue<string>(NavigationParameterNameBase.Title));

                var getOrderId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);
                bool isEditable = parameters.GetIsEditable();

                // If the order is not found, a placeholder with SystemId Guid.Empty is shown, and
                // isEditable is not passed, so the factory's default applies.
                if (_getOrderRepository.TryGetById(getOrderId, out var getOrder))
                    GetOrderViewModel = _getOrderViewModelFactory.GetGetOrderViewModel(getOrder, _navigationService, isEditable);
                else
                    GetOrderViewModel = _getOrderViewModelFactory.GetGetOrderViewModel(
                        new GetOrder
                        {
                            SystemId = Guid.Empty
                        }, _navigationService);

                // The lines tab gets the requested id as given, even when the header fell back to
                // the placeholder.
                GetOrderLinesTabViewModel = _getOrderLinesTabViewModelFactory.GetGetOrderLinesTabViewModel(_navigationService, getOrderId, isEditable);
                // The documents tab is keyed by the header entity's id, not the raw parameter.
                // When the order was not found, this is Guid.Empty.
                GetOrderDocumentsTabViewModel = _getOrderDocumentsTabViewModelFactory.GetDocumentsTabViewModel(_navigationService, GetOrderViewModel.Entity.SystemId, isEditable);
            });

        /// <summary>
        /// Only back navigation pops the breadcrumb. Navigating forward to a child page keeps this
        /// entry so the child's path extends it.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            if (AppDevice.IsTablet())
                return;

            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                _breadcrumbService.Remove(_breadcrumbId);
            }
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Steps in order: the editable check, a Yes/No confirmation, a re-read from the repository
        /// so that an order whose status changed since the page opened is not posted again, then
        /// the post request and a toast. Any failed step ends the method silently.
        /// </summary>
        private async Task postAsync()
        {
            if (!GetOrderViewModel.IsEditable)
                return;

            if (!await _essentials.PageDialogService.DisplayAlertAsync(_res.GetOrder, _res.msgDoYouWantToPostTheGetOrder, _res.Yes, _res.No))
                return;

            if (!_getOrderRepository.TryGetById(GetOrderViewModel.Entity.SystemId, out var getOrder) ||
                getOrder.Status != GetOrderStatusType.Open)
                return;

            _mainReplicator.Value.PostGetOrder(GetOrderViewModel.Entity.SystemId);

            _essentials.NotificationService.ShowToastMessage(_res.msgGetOrderIsSent);
        }

        private void setTitle(string title)
        {
            if (AppDevice.IsTablet())
                return;

            (_breadcrumbId, Title) = _breadcrumbService.PushAndGetPath(GetType().Name, title);
        }

        private void subscribeToEvents()
        {
            _eventSubscriber.SubscribeToEvent<GetOrderPosted, Guid?>(id =>
            {
                // Reacts only to the displayed order. The number is read from the repository
                // rather than the view model, so the breadcrumb shows the value stored after
                // posting.
                if (id == GetOrderViewModel?.Entity?.SystemId && _getOrderRepository.TryGetById(id, out var getOrder) && !AppDevice.IsTablet())
                    Title = _breadcrumbService.UpdateAndGetPath(_breadcrumbId, getOrder.No);
            });
        }

        private void unsubscribeFromEvents()
        {
            _eventSubscriber.UnsubscribeFromEvent<GetOrderPosted, Guid?>();
        }

        /// <summary>
        /// Releases the GetOrderPosted subscription made in the constructor.
        /// </summary>
        public void Dispose()
        {
            unsubscribeFromEvents();
        }

        #endregion
    }
}
