/*
 * Backs a document overview shown as a tab rather than a navigated page, so the parent index and
 * editability come in through the constructor instead of navigation parameters. The parent is
 * loaded once at construction. Each time the tab appears, the documents are reloaded and a
 * PhotoEdited subscription is opened, and that subscription is closed again when the tab
 * disappears.
 */
using Veldatix.Base.App.Interface.Messages;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Base.App.ViewModel.Other;
using Prism.Events;
using Prism.Navigation;

namespace Veldatix.Base.App.ViewModel.PageViewModels.DocumentOverviewViewModels
{
    public abstract class
        DocumentOverviewTabViewModelBase<TParent, TParentRepository, TDocumentViewModel> :
        DocumentOverviewViewModelBase<TParent, TParentRepository, TDocumentViewModel>,
        IPageAppearanceAware
        where TParent : ModelBase
        where TParentRepository : IRepository<TParent>
        where TDocumentViewModel : DocumentViewModel
    {
        /// <summary>
        /// Token of the PhotoEdited subscription opened in OnPageAppearing, needed to unsubscribe
        /// in OnPageDisappearing.
        /// </summary>
        private SubscriptionToken _subscriptionToken;

        protected DocumentOverviewTabViewModelBase(IViewModelEssentials essentials, INavigationService navigationService, IPhotoService photoService
            , IDocumentViewModelFactory documentViewModelFactory, IDocumentRepository documentRepository
            , IDocumentLinkRepository documentLinkRepository, IMessageQueueChecker messageQueueChecker, TParentRepository parentRepository,
            int? parentIdx, bool isEditable)
            : base(essentials, navigationService, photoService, documentViewModelFactory, documentRepository, 
                documentLinkRepository, messageQueueChecker, parentRepository)
        {
            IsEditable = isEditable;
            ParentIdx = parentIdx;
            // The lookup uses the nullable index exactly as it was passed to the constructor.
            Parent = ParentRepository.GetByIdx(ParentIdx);
        }

        public virtual void OnPageDisappearing()
        {
            Essentials.EventAggregator.GetEvent<PhotoEdited>().Unsubscribe(_subscriptionToken);
        }

        public virtual void OnPageAppearing()
        {
            // Reloading on every appearance catches changes made while the tab was hidden, because
            // no subscription was active during that time.
            ReloadDocuments();
            _subscriptionToken =
                Essentials.EventAggregator.GetEvent<PhotoEdited>()
                    .Subscribe(ReloadDocuments);
        }
    }
}
