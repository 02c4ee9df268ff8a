/*
 * Backs a document overview that is its own navigation page. Initialize reads the editability flag
 * and an optional parent index from the navigation parameters, loads the parent through the
 * repository and then loads the document list. The page listens for PhotoEdited between
 * OnNavigatedTo and OnNavigatedFrom, so edits made on another page refresh the list. Subclasses
 * can narrow editability through IsOtherwiseEditable.
 */
using Veldatix.Base.App.Interface.Messages;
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
        DocumentOverviewPageViewModelBase<TParent, TParentRepository, TDocumentViewModel> :
        DocumentOverviewViewModelBase<TParent, TParentRepository, TDocumentViewModel>,
        INavigatedAware, IInitialize
        where TParent : ModelBase
        where TParentRepository : IRepository<TParent>
        where TDocumentViewModel : DocumentViewModel
    {
        /// <summary>
        /// Holds the PhotoEdited subscription made in OnNavigatedTo so that OnNavigatedFrom can
        /// remove it. Each arrival on the page overwrites it with a new token.
        /// </summary>
        private SubscriptionToken _subscriptionToken;

        protected DocumentOverviewPageViewModelBase(IViewModelEssentials essentials, IPhotoService photoService,
            IDocumentViewModelFactory documentViewModelFactory, IDocumentRepository documentRepository,
            INavigationService navigationService, IDocumentLinkRepository documentLinkRepository
            , IMessageQueueChecker messageQueueChecker, TParentRepository parentRepository) :
            base(essentials, navigationService, photoService, documentViewModelFactory,  documentRepository,
                documentLinkRepository, messageQueueChecker, parentRepository)
        {
        }

        public virtual void Initialize(INavigationParameters parameters)
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                IsEditable = parameters.GetIsEditable();
                if (parameters.ContainsKey(NavigationParameterNameBase.Idx))
                {
                    ParentIdx = parameters.GetValue<int>(NavigationParameterNameBase.Idx);
                    Parent = ParentRepository.GetByIdx(ParentIdx);
                    // The navigation flag is ANDed with the subclass hook. This happens only when
                    // a parent index was passed, so without one the plain navigation flag stands.
                    IsEditable = IsEditable && IsOtherwiseEditable();
                }

                // Runs whether or not an index was present, using whatever ParentIdx and Parent
                // hold at that point.
                ReloadDocuments();
            });
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(NavigationParameterNameBase.Idx))
            {
                // When the outgoing parameters carry an Idx, it is kept as the document being
                // edited on the next page.
                IdxOfDocumentBeingEdited = parameters.GetValue<int>(NavigationParameterNameBase.Idx);
            }

            // Unsubscribing stops PhotoEdited from reloading documents while this page is not
            // shown. OnNavigatedTo subscribes again on return.
            Essentials.EventAggregator.GetEvent<PhotoEdited>().Unsubscribe(_subscriptionToken);
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
            _subscriptionToken =
                Essentials.EventAggregator.GetEvent<PhotoEdited>()
                    .Subscribe(ReloadDocuments);
        }

        /// <summary>
        /// Extra editability condition for subclasses. It is only consulted when a parent index was
        /// passed, and the default true leaves the navigation flag unchanged.
        /// </summary>
        protected virtual bool IsOtherwiseEditable()
        {
            return true;
        }
    }
}
