/*
 * Shows the documents linked to one parent record, split into two observable groups, with search,
 * type filtering, photo capture, file attachment and editing of a document's links.
 * ReloadDocumentViewModels does the main work: it finds the links for DocumentParentType and
 * Parent.SystemId and loads those documents. It then applies the user-settings type filter and the
 * description search, builds a view model for each document and inserts it into group A or group B
 * at the index GetInsertIndex returns. OnNavigatedTo subscribes to PhotoEdited, re-reads user
 * settings, applies picker results as link changes and reloads; OnNavigatedFrom unsubscribes and
 * timestamps the exit. Reload clears DocumentGroupA and DocumentGroupB and reads Parent once
 * ParentId has a value, so those fields must be assigned before that point.
 */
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
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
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
    /// TParent supplies the SystemId that document links point at; TParentRepository is stored in
    /// ParentRepository and not otherwise used in this class.
    /// </summary>
    public abstract class GroupedDocumentsPageViewModelBase <TParent, TParentRepository> : ComparableOverviewViewModelBase<TorvalixDocumentViewModel>, 
        INavigatedAware
        where TParent : ModelBase, ISystemId
        where TParentRepository : ITorvalixRepository<TParent>
    {
        #region Protected Fields

        protected readonly INavigationService NavigationService;
        protected readonly ITorvalixDocumentRepository DocumentRepository;
        protected readonly IDocumentLinkRepository DocumentLinkRepository;
        protected readonly TParentRepository ParentRepository;
        protected readonly EmbeddedResources Resources = EmbeddedResources.Instance;

        /// <summary>
        /// Passed to the document view model factory and to SetDocumentSourceFields; it is never
        /// assigned in this class.
        /// </summary>
        protected Guid? ProjectId;

        /// <summary>
        /// Gate for ReloadDocumentViewModels: while it is null or empty, reloads return without
        /// touching the groups.
        /// </summary>
        protected internal Guid? ParentId;
        /// <summary>
        /// Its SystemId is the ParentId used when querying and deleting links, and is passed to the
        /// photo service for new documents.
        /// </summary>
        protected TParent Parent;

        /// <summary>
        /// By default group A holds documents added from the back office and group B holds the
        /// rest; both are re-added to GroupedDocumentViewModels on every reload.
        /// </summary>
        protected DocumentGroup DocumentGroupA;
        protected DocumentGroup DocumentGroupB;
        #endregion Protected Fields

        #region Private Fields

        private readonly IUserSettingsRepository _userSettingsRepository;
        /// <summary>
        /// The replicator is only resolved the first time TryAddDocument stamps a new document.
        /// </summary>
        private readonly Lazy<IDocumentReplicator> _documentReplicator;
        private readonly IMessageQueueChecker _messageQueueChecker;
        private readonly ITorvalixDocumentViewModelFactory _documentViewModelFactory;
        private readonly IPhotoService _photoService;
        private readonly IDocumentFilterService _documentFilterService;
        private readonly IEventSubscriber _eventSubscriber;
        /// <summary>
        /// Passed to SetDocumentSourceFields so that each document added from this page is stamped
        /// with this page type.
        /// </summary>
        private readonly AppPageType _appPageType;

        private string _searchFilter;
        private string _searchPlaceholder;
        private string _filterText;
        private bool _isFilterTextEnabled;
        private string _pageTitle;
        private bool _isAttachFileButtonVisible;
        private bool _isSendDocumentsButtonVisible;
        private bool _isNextButtonVisible;

        private UserSettings _userSettings;
        /// <summary>
        /// Time the page was last left; OnNavigatedTo compares it with the settings' LastModified
        /// to skip reloads when nothing changed meanwhile.
        /// </summary>
        private DateTime? _navigatedFromOn;

        #endregion Private Fields

        #region Protected Constructors

        protected GroupedDocumentsPageViewModelBase(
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
            AppPageType appPageType)
        {
            Essentials = viewModelEssentials;
            NavigationService = navigationService;
            DocumentRepository = documentRepository;
            DocumentLinkRepository = documentLinkRepository;
            ParentRepository = parentRepository;
            _userSettingsRepository = userSettingsRepository;
            _documentReplicator = documentReplicator;
            _messageQueueChecker = messageQueueChecker;
            _documentViewModelFactory = documentViewModelFactory;
            _photoService = photoService;
            _documentFilterService = documentFilterService;
            _eventSubscriber = eventSubscriber;
            _appPageType = appPageType;
            
            // Opening the filter is a plain command; the photo, attach, send and next actions are
            // created as awaited commands because they run asynchronous work.
            FilterCommand = viewModelEssentials.CommandFactory.CreateCommand(openFilterPopup);
            TakePhotoCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(TakePhoto);
            AttachFileCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(AttachFile);
            SendDocumentsCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(SendDocuments);
            NextCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(NavigateToNextPage);

            SearchPlaceholder = Resources.msgSearchDocuments;
            PageTitle = Resources.Documents;

            // Defaults are attach visible and send and next hidden; derived pages change them
            // through the protected setters.
            IsAttachFileButtonVisible = true;
            IsSendDocumentsButtonVisible = false;
            IsNextButtonVisible = false;
            
            // Loaded here so _userSettings is never null before the first filter pass or
            // OnNavigatedTo comparison.
            getUserSettings();
        }

        #endregion Protected Constructors

        #region Public Properties

        public DelegateCommand FilterCommand { get; }
        public DelegateCommand TakePhotoCommand { get; }
        public DelegateCommand AttachFileCommand { get; }
        public DelegateCommand SendDocumentsCommand { get; }
        public DelegateCommand NextCommand { get; }

        public string SearchFilter
        {
            get => _searchFilter;
            set
            {
                // The result of SetProperty is not checked, so the reload below also runs when the
                // same value is assigned again.
                SetProperty(ref _searchFilter, value);
                if (string.IsNullOrEmpty(_searchFilter))
                {
                    // Clearing the search restores the default placeholder text.
                    SearchPlaceholder = Resources.msgSearchDocuments;
                }

                ReloadDocumentViewModels();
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

        public string PageTitle
        {
            get => _pageTitle;
            protected set => SetProperty(ref _pageTitle, value);
        }

        /// <summary>
        /// Read from the photo service on each access; this class raises no change notification for
        /// it.
        /// </summary>
        public bool CanTakePhoto => _photoService.CanTakePhoto;

        public bool IsAttachFileButtonVisible
        {
            get => _isAttachFileButtonVisible;
            protected set => SetProperty(ref _isAttachFileButtonVisible, value);
        }

        public bool IsSendDocumentsButtonVisible
        {
            get => _isSendDocumentsButtonVisible;
            protected set => SetProperty(ref _isSendDocumentsButtonVisible, value);
        }

        public bool IsNextButtonVisible
        {
            get => _isNextButtonVisible;
            protected set => SetProperty(ref _isNextButtonVisible, value);
        }

        /// <summary>
        /// Allow normal buttons on Windows
        /// </summary>
        public virtual bool UseNormalButtons => Essentials.DeviceService.DeviceRuntimePlatform == Device.UWP;

        /// <summary>
        /// Use floating buttons on Android
        /// </summary>
        public virtual bool UseFloatingButtons => Essentials.DeviceService.DeviceRuntimePlatform != Device.UWP;

        public virtual bool IsWizard => false;

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Adds this type's name under NavigatedFrom for the target page, stops PhotoEdited reloads
        /// while the page is away, and records the exit time.
        /// </summary>
        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
            parameters.Add(NavigationParameterName.NavigatedFrom, GetType().Name);
            UnsubscribeFromEvents();
            _navigatedFromOn = DateTime.Now;
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
            // The whole body runs inside TryCatchMethod, so an exception thrown while applying
            // picker results leaves the page without the final reload.
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                SubscribeToEvents();

                getUserSettings();

                // With no picker result, reload only if settings changed after the page was left.
                // Example: left at 10:00, LastModified 09:50, so it returns; LastModified 10:05,
                // so it reloads. On first navigation _navigatedFromOn is null, the lifted
                // comparison is false, and the page reloads.
                if (!parameters.ContainsKey(ItemPickedMessage.Projects) && !parameters.ContainsKey(ItemPickedMessage.Elements) && !parameters.ContainsKey(ItemPickedMessage.Plots))
                {
                    if (_userSettings.LastModified < _navigatedFromOn) return;
                }

                // Each picker key rewrites the links of the document passed under
                // NavigationParameterName.Document for one parent type; several keys in one
                // navigation are applied in turn.
                if (parameters.ContainsKey(ItemPickedMessage.Projects))
                {
                    updateDocumentLinks(parameters.RequireValue<Guid?>(NavigationParameterName.Document), TorvalixDocumentParentType.Project, parameters.RequireValue<IEnumerable<Guid?>>(ItemPickedMessage.Projects));
                }

                if (parameters.ContainsKey(ItemPickedMessage.Elements))
                {
                    updateDocumentLinks(parameters.RequireValue<Guid?>(NavigationParameterName.Document), TorvalixDocumentParentType.Element, parameters.RequireValue<IEnumerable<Guid?>>(ItemPickedMessage.Elements));
                }

                if (parameters.ContainsKey(ItemPickedMessage.Plots))
                {
                    updateDocumentLinks(parameters.RequireValue<Guid?>(NavigationParameterName.Document), TorvalixDocumentParentType.Plot, parameters.RequireValue<IEnumerable<Guid?>>(ItemPickedMessage.Plots));
                }

                ReloadDocumentViewModels();
            });
        }

        /// <summary>
        /// Per-document hook used by CreateDocumentViewModel; returning false makes that document
        /// read-only. The default allows editing.
        /// </summary>
        public virtual bool IsOtherwiseEditable(TorvalixDocumentViewModel documentViewModel)
        {
            return true;
        }

        /// <summary>
        /// Bound collection holding exactly the two groups after each reload; it is emptied and
        /// refilled each time.
        /// </summary>
        public ObservableCollection<DocumentGroup> GroupedDocumentViewModels { get; } = new ObservableCollection<DocumentGroup>();

        #endregion Public Methods

        #region Protected Properties

        protected IViewModelEssentials Essentials { get; }

        /// <summary>
        /// Its string form is matched against DocumentLink.ParentType, and the value itself is
        /// passed to the photo service.
        /// </summary>
        protected abstract DocumentParentType DocumentParentType { get; }

        #endregion Protected Properties

        #region Protected Methods
        protected virtual bool IsOtherwiseEditable()
        {
            return true;
        }

        protected virtual async Task TakePhoto()
        {
            await Essentials.LoggedMethodRunner.TryCatchMethodAsync(async () =>
            {
                // TryAddDocument ignores a null result or one without a FileName, so nothing is
                // added in that case.
                TryAddDocument(await _photoService.TakePhoto(DocumentParentType, Parent.SystemId));
            });
        }

        protected virtual async Task AttachFile()
        {
            await Essentials.LoggedMethodRunner.TryCatchMethodAsync(async () =>
            {
                TryAddDocument(await _photoService.AttachFile(DocumentParentType, Parent.SystemId));
            });
        }

        /// <summary>
        /// Default does nothing; the command stays bound, and pages that show the send button are
        /// expected to override this.
        /// </summary>
        protected virtual async Task SendDocuments()
        {
            await Task.FromResult(true);
        }

        protected virtual async Task NavigateToNextPage()
        {
            await Task.FromResult(true);
        }

        /// <summary>
        /// Groups are filled while detached from GroupedDocumentViewModels and re-added at the end,
        /// so the bound collection only ever receives complete groups.
        /// </summary>
        protected virtual void ReloadDocumentViewModels()
        {
            if (ParentId.IsNullOrEmpty())
            {
                return;
            }

            DocumentGroupA.Clear();
            DocumentGroupB.Clear();
            GroupedDocumentViewModels.Clear();

            // filterDocuments wraps the query in deferred Where clauses; they are evaluated once
            // by the loop below.
            var documents = GetDocuments();
            documents = filterDocuments(documents);

            foreach (var document in documents)
            {
                AddDocumentViewModel(CreateDocumentViewModel(document));
            }

            GroupedDocumentViewModels.Add(DocumentGroupA);
            GroupedDocumentViewModels.Add(DocumentGroupB);
        }

        /// <summary>
        /// Two-step lookup: the links for this parent type and parent id are materialised first,
        /// then documents whose SystemId is among those links' DocumentIds are fetched in one
        /// query.
        /// </summary>
        protected virtual IEnumerable<Document> GetDocuments()
        {
            var parentType = DocumentParentType.ToString();
            var documentLinks = DocumentLinkRepository.FindSet(x => x.ParentType == parentType && x.ParentId == Parent.SystemId).ToList();
            var documentIds = documentLinks.Select(x => x.DocumentId);
            var documents = DocumentRepository.FindSetByField<Document, Guid?>(nameof(Document.SystemId), documentIds);
            return documents;
        }

        protected virtual TorvalixDocumentViewModel GetDocumentViewModel(Document document)
        {
            // A document is editable only when the page is editable and the document has no
            // DocumentNo yet; DeleteDocument is handed over as the view model's delete callback.
            return _documentViewModelFactory.GetDocumentViewModel(document, NavigationService, ProjectId, IsEditable && document.DocumentNo.IsNullOrEmpty(), DeleteDocument);
        }

        protected virtual TorvalixDocumentViewModel CreateDocumentViewModel(Document document)
        {
            var documentViewModel = GetDocumentViewModel(document);
            // Editability can only be narrowed here. Example: an editable page and an unnumbered
            // document give true, but a document still queued in the message queue ends up false.
            documentViewModel.IsEditable = documentViewModel.IsEditable && !isQueued(document) && IsOtherwiseEditable(documentViewModel);
            return documentViewModel;
        }

        protected virtual void AddDocumentViewModel(TorvalixDocumentViewModel documentViewModel)
        {
            AddDocumentViewModelAtRightPosition(documentViewModel, BelongsDocumentToDocumentGroupA(documentViewModel) ? DocumentGroupA : DocumentGroupB);
        }

        protected void AddDocumentViewModelAtRightPosition(TorvalixDocumentViewModel documentViewModel, DocumentGroup documentGroup)
        {
            // Inserting at GetInsertIndex rather than appending keeps each group ordered,
            // including documents added after a reload.
            var insertIndex = GetInsertIndex(documentViewModel, documentGroup);
            documentGroup.Insert(insertIndex, documentViewModel);
        }

        /// <summary>
        /// Returns false for a null document or a null FileName. Otherwise it stamps the source
        /// fields and adds the view model directly to its group without a full reload.
        /// </summary>
        protected virtual bool TryAddDocument(Document document)
        {
            return Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                if (document?.FileName == null)
                {
                    return false;
                }

                _documentReplicator.Value.SetDocumentSourceFields(document, _appPageType, ProjectId);
                AddDocumentViewModel(CreateDocumentViewModel(document));
                return true;
            });
        }

        /// <summary>
        /// idx comes from the view model's delete callback. Only this parent's links to the
        /// document are deleted, and that happens before RemoveDocIfNoLinkExist is called with the
        /// document's SystemId.
        /// </summary>
        protected virtual void DeleteDocument(int? idx)
        {
            var document = DocumentRepository.GetByIdx(idx);
            var parentType = DocumentParentType.ToString();
            var documentLinks = DocumentLinkRepository.FindSet(x => x.DocumentId == document.SystemId && x.ParentType == parentType && x.ParentId == Parent.SystemId);
            DocumentLinkRepository.DeleteSet(documentLinks);
            DocumentRepository.RemoveDocIfNoLinkExist(document.SystemId);
            // Updates the visible groups in place instead of reloading.
            RemoveDocumentFromGroupedDocumentViewModels(document.SystemId);
        }

        /// <summary>
        /// Removes only the first view model whose entity SystemId matches; returns false when the
        /// group has none, so the caller can try the other group.
        /// </summary>
        protected bool RemoveDocumentFromGroup(Guid? documentId, DocumentGroup documentGroup)
        {
            var documentViewModel = documentGroup.FirstOrDefault(x => x.Entity.SystemId == documentId);

            if (documentViewModel == null)
            {
                return false;
            }

            documentGroup.Remove(documentViewModel);
            return true;
        }

        protected virtual void RemoveDocumentFromGroupedDocumentViewModels(Guid? documentId)
        {
            // Group B is searched only when group A had no match.
            if (!RemoveDocumentFromGroup(documentId, DocumentGroupA))
            {
                RemoveDocumentFromGroup(documentId, DocumentGroupB);
            }
        }        
        
        /// <summary>
        /// Default grouping rule; derived pages may override it to split the groups differently.
        /// </summary>
        protected virtual bool BelongsDocumentToDocumentGroupA(TorvalixDocumentViewModel documentViewModel)
        {
            return documentViewModel.IsAddedFromBackOffice;
        }

        /// <summary>
        /// While subscribed, each PhotoEdited event triggers a full reload; OnNavigatedTo
        /// subscribes and OnNavigatedFrom unsubscribes, so this only happens while the page is
        /// shown.
        /// </summary>
        protected void SubscribeToEvents()
        {
            _eventSubscriber.SubscribeToEvent<PhotoEdited>(ReloadDocumentViewModels);
        }

        protected void UnsubscribeFromEvents()
        {
            _eventSubscriber.UnsubscribeFromEvent<PhotoEdited>();
        }
        #endregion Protected Methods



        #region Private Methods

        /// <summary>
        /// Besides filtering, this refreshes IsFilterTextEnabled and FilterText from the user
        /// settings on every reload.
        /// </summary>
        private IEnumerable<Document> filterDocuments(IEnumerable<Document> documents)
        {
            (IsFilterTextEnabled, FilterText) = _documentFilterService.GetFilterTextFromUserSetting(_userSettings);

            // A null or empty type list means no type filter is applied.
            var filteredDocumentTypes = _userSettings.GetDocumentFilterDocumentTypes();

            if (!filteredDocumentTypes.IsNullOrEmpty())
            {
                documents = documents.Where(x => filteredDocumentTypes.Contains(x.DocumentType));
            }

            if (string.IsNullOrEmpty(SearchFilter))
            {
                return documents;
            }

            // Example: SearchFilter "Roof" becomes "roof"; a description "Flat ROOF plan" matches,
            // while a document with a null description is dropped.
            var filterInLowerCase = SearchFilter.ToLower();
            return documents.Where(x =>
                containsFilter(x.Description, filterInLowerCase));
        }

        /// <summary>
        /// Both sides are lower-cased, so the match ignores case; a null or empty value never
        /// matches, even for a short filter.
        /// </summary>
        private bool containsFilter(string value, string filter)
        {
            return !string.IsNullOrEmpty(value) && value.ToLower().Contains(filter);
        }

        private void openFilterPopup()
        {
            // The navigation is not awaited. If the popup changes the settings so that
            // LastModified falls after _navigatedFromOn, returning here triggers a reload.
            NavigationService.NavigateAsync(UiExperience.DocumentFilterPopupPage.ToString());
        }

        private bool isQueued(Document document)
        {
            return _messageQueueChecker.IsQueued<Document>(document);
        }

        /// <summary>
        /// Synchronises one document's links of one parent type with the picked ids. Example:
        /// existing links {P1, P2} and selection {P2, P3} insert P3, delete P1 and keep P2. An
        /// empty selection deletes every link of that type.
        /// </summary>
        private void updateDocumentLinks(Guid? documentId, TorvalixDocumentParentType parentType, IEnumerable<Guid?> selectedIds)
        {
            var document = DocumentRepository.GetById(documentId);
            var documentParentType = parentType.ToString();

            // Materialised before any inserts, so links created in the first loop are not in this
            // list and cannot be deleted by the second loop.
            var documentLinks = DocumentLinkRepository.FindSet(x => x.ParentType == documentParentType && x.DocumentId == document.SystemId).ToList();

            foreach (var id in selectedIds)
            {
                // SingleOrDefault throws if two existing links share the same ParentId.
                var documentLink = documentLinks.SingleOrDefault(x => x.ParentId == id);

                if (documentLink == null)
                {
                    documentLink = new DocumentLink
                    {
                        DocumentId = document.SystemId,
                        ParentId = id,
                        ParentType = documentParentType
                    };

                    DocumentLinkRepository.Insert(documentLink);
                }
            }

            // all the documentLinks without next condition will be deleted!
            foreach (var documentLink in documentLinks)
            {
                // selectedIds is enumerated again for each existing link, so it must yield the
                // same ids every time it is enumerated.
                if (selectedIds.All(x => x != documentLink.ParentId))
                {
                    DocumentLinkRepository.Delete(documentLink);
                }
            }
        }

        /// <summary>
        /// Observable list of document view models carrying a Key that is fixed at construction.
        /// </summary>
        public class DocumentGroup : ObservableCollection<TorvalixDocumentViewModel>
        {
            public DocumentGroup(string key)
            {
                Key = key;
            }

            public string Key { get; }
        }

        /// <summary>
        /// Takes the first stored settings, or a fresh default UserSettings when none exist, so
        /// _userSettings is never null afterwards.
        /// </summary>
        private void getUserSettings()
        {
            _userSettings = _userSettingsRepository.FindAll().FirstOrDefault() ?? new UserSettings();
        }
        #endregion Private Methods
    }
}
