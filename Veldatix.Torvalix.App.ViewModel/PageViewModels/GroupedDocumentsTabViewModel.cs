/*
 * Provides the shared base for tab pages that list a parent entity's documents in groups. The
 * constructor records the project, the parent id and the edit flag, and loads the parent entity
 * through the parent repository. Event handling follows the page's visibility: each time the page
 * appears, the document view models are reloaded and the subscriptions are added, and they are
 * removed when the page disappears. Concrete subclasses supply the parent and repository types.
 */
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Torvalix.App.Interface.Repositories;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Messages;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Pickers;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;
using TorvalixDocumentParentType = Veldatix.Torvalix.App.Model.Enums.DocumentParentType;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    /// <summary>
    /// Generic over the parent model, which must be a ModelBase with a system id, and over the
    /// repository used to load that parent.
    /// </summary>
    public abstract class GroupedDocumentsTabViewModel<TParent, TParentRepository> :
        GroupedDocumentsPageViewModelBase<TParent, TParentRepository>,
        IPageAppearanceAware
        where TParent : ModelBase, ISystemId
        where TParentRepository : ITorvalixRepository<TParent>
    {
        protected GroupedDocumentsTabViewModel(
            IViewModelEssentials viewModelEssentials,
            INavigationService navigationService,
            ITorvalixDocumentRepository documentRepository,
            IDocumentLinkRepository documentLinkRepository,
            TParentRepository parentRepository,
            IUserSettingsRepository userSettingsRepository,
            Lazy<IDocumentReplicator> documentReplicator,
            IMessageQueueChecker messageQueueChecker,
            ITorvalixDocumentViewModelFactory documentViewModelFactory,
            IPhotoService photoService,
            IDocumentFilterService documentFilterService,
            IEventSubscriber eventSubscriber,
            AppPageType appPageType,
            Guid? projectId,
            Guid? parentId,
            bool isEditable)
            : base(viewModelEssentials, navigationService, documentRepository, documentLinkRepository, parentRepository,
                userSettingsRepository, documentReplicator, messageQueueChecker, documentViewModelFactory, photoService,
                documentFilterService, eventSubscriber, appPageType)
        {
            ProjectId = projectId;
            ParentId = parentId;
            // The parent is fetched once, here, from the given id, so later changes to the parent
            // record are not seen by this instance.
            Parent = parentRepository.GetById(parentId);
            IsEditable = isEditable;
        }

        public virtual void OnPageAppearing()
        {
            // Documents are reloaded on every appearance, so changes made on other pages show up
            // when the user returns; the subscriptions are added after the reload.
            ReloadDocumentViewModels();
            SubscribeToEvents();
        }

        public virtual void OnPageDisappearing()
        {
            // Undoes the subscription from OnPageAppearing, so events are only handled while the
            // tab is visible.
            UnsubscribeFromEvents();
        }
    }
}
