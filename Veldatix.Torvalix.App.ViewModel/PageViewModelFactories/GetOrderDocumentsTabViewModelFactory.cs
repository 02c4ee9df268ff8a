/*
 * Creates document tab view models for a GetOrder record. Eleven collaborators are injected once
 * and kept in readonly fields. GetDocumentsTabViewModel passes them, with the per-call navigation
 * service, getOrderId and edit flag, into a new GetOrderDocumentsTabViewModel. The factory has no
 * mutable state, so repeated calls are independent and share only the injected services. The
 * document replicator among them stays behind a Lazy until a view model reads it.
 */
using System;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using Veldatix.Base.App.ViewModel.Other;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModelFactories
{
    public class GetOrderDocumentsTabViewModelFactory : IGetOrderDocumentsTabViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly ITorvalixDocumentRepository _documentRepository;
        private readonly IDocumentLinkRepository _documentLinkRepository;
        private readonly IGetOrderRepository _getOrderRepository;
        private readonly IUserSettingsRepository _userSettingsRepository;
        /// <summary>
        /// The Lazy wrapper travels to each view model unchanged. Creation of the replicator is
        /// therefore postponed until the first Value read by any of them, after which all share
        /// that one instance.
        /// </summary>
        private readonly Lazy<IDocumentReplicator> _documentReplicator;
        private readonly IMessageQueueChecker _messageQueueChecker;
        private readonly ITorvalixDocumentViewModelFactory _documentViewModelFactory;
        private readonly IPhotoService _photoService;
        private readonly IDocumentFilterService _documentFilterService;
        private readonly IEventSubscriber _eventSubscriber;

        /// <summary>
        /// Assigns fields only. Cheap to construct, since no repository is queried and the lazily
        /// wrapped replicator is not created here.
        /// </summary>
        public GetOrderDocumentsTabViewModelFactory(IViewModelEssentials viewModelEssentials,
                                                    ITorvalixDocumentRepository documentRepository,
                                                    IDocumentLinkRepository documentLinkRepository,
                                                    IGetOrderRepository getOrderRepository,
                                                    IUserSettingsRepository userSettingsRepository,
                                                    Lazy<IDocumentReplicator> documentReplicator,
                                                    IMessageQueueChecker messageQueueChecker,
                                                    ITorvalixDocumentViewModelFactory documentViewModelFactory,
                                                    IPhotoService photoService,
                                                    IDocumentFilterService documentFilterService,
                                                    IEventSubscriber eventSubscriber)
        {
            _viewModelEssentials = viewModelEssentials;
            _documentRepository = documentRepository;
            _documentLinkRepository = documentLinkRepository;
            _getOrderRepository = getOrderRepository;
            _userSettingsRepository = userSettingsRepository;
            _documentReplicator = documentReplicator;
            _messageQueueChecker = messageQueueChecker;
            _documentViewModelFactory = documentViewModelFactory;
            _photoService = photoService;
            _documentFilterService = documentFilterService;
            _eventSubscriber = eventSubscriber;
        }

        /// <summary>
        /// Returns a new view model each time; getOrderId and isEditable are forwarded untouched,
        /// null id included. Two tabs for the same order are separate objects.
        /// </summary>
        public GetOrderDocumentsTabViewModel GetDocumentsTabViewModel(INavigationService navigationService, Guid? getOrderId, bool isEditable)
        {
            // Arguments follow the view model constructor order. The service parameters have
            // distinct types, so a misplaced service fails to compile, while the trailing
            // getOrderId and isEditable carry the per-call data.
            return new GetOrderDocumentsTabViewModel(_viewModelEssentials, navigationService,
                                                     _documentRepository, _documentLinkRepository, _getOrderRepository,
                                                     _userSettingsRepository, _documentReplicator, _messageQueueChecker,
                                                     _documentViewModelFactory, _photoService, _documentFilterService, _eventSubscriber,
                                                     getOrderId, isEditable);
        }
    }
}
