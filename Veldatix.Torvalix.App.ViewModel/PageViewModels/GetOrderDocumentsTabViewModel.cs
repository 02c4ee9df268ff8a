/*
 * Documents tab for a get order: a thin specialization of the generic grouped documents tab, bound
 * to GetOrder and its repository. The constructor forwards its services, the order id and the
 * editable flag to the base with the GetOrder page type. It then takes the project id from the
 * parent order and labels the two document groups. On tablets it loads the document view models
 * straight away. It reports GetOrder as the parent type for its documents.
 */
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public sealed class GetOrderDocumentsTabViewModel : GroupedDocumentsTabViewModel<GetOrder, IGetOrderRepository>
    {
        #region members

        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        #endregion

        #region ctors

        /// <summary>
        /// getOrderId identifies the parent order that the base class resolves into Parent. When
        /// the details page fell back to its placeholder, this is Guid.Empty.
        /// </summary>
        public GetOrderDocumentsTabViewModel(IViewModelEssentials viewModelEssentials,
                                                INavigationService navigationService,
                                                ITorvalixDocumentRepository documentRepository,
                                                IDocumentLinkRepository documentLinkRepository,
                                                IGetOrderRepository getOrderRepository,
                                                IUserSettingsRepository userSettingsRepository,
                                                Lazy<IDocumentReplicator> documentReplicator,
                                                IMessageQueueChecker messageQueueChecker,
                                                ITorvalixDocumentViewModelFactory documentViewModelFactory,
                                                IPhotoService photoService,
                                                IDocumentFilterService documentFilterService,
                                                IEventSubscriber eventSubscriber,
                                                Guid? getOrderId,
                                                bool isEditable)
        : base(viewModelEssentials, navigationService,
               documentRepository, documentLinkRepository, getOrderRepository, userSettingsRepository,
               documentReplicator, messageQueueChecker,
               documentViewModelFactory, photoService, documentFilterService, eventSubscriber,
               AppPageType.GetOrder, default, getOrderId, isEditable: isEditable)
        {
            // The null-conditional leaves ProjectId null when the base finds no parent order for
            // the given id.
            ProjectId = Parent?.ProjectId;

            // Only the group labels are set here, from the Backoffice and Local resource strings.
            DocumentGroupA = new DocumentGroup(_res.Backoffice);
            DocumentGroupB = new DocumentGroup(_res.Local);

            // On other devices the constructor loads nothing, so the document list starts empty
            // until the base class reloads it.
            if (AppDevice.IsTablet())
                ReloadDocumentViewModels();
        }

        #endregion

        #region properties

        /// <summary>
        /// The value is fully qualified to take the enum from Veldatix.Torvalix.App.Model.Enums
        /// rather than one of the imported enum namespaces.
        /// </summary>
        protected override DocumentParentType DocumentParentType => Veldatix.Torvalix.App.Model.Enums.DocumentParentType.GetOrder;

        #endregion
    }
}
