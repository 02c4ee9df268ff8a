/*
 * Manages the documents attached to one parent entity, identified by DocumentParentType and
 * ParentIdx, as a list of document view models kept in sort order. ReloadDocuments rebuilds the
 * list from the link and document repositories, UpdateDocument refreshes one entry, and the photo
 * and attach commands add new documents from the photo service. Removal from the parent deletes
 * the link, drops the document once nothing links to it, and removes the row. A document counts as
 * editable only when the factory made it so, none of its links is queued and the subclass agrees.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Base.App.ViewModel.Other;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace Veldatix.Base.App.ViewModel.PageViewModels.DocumentOverviewViewModels
{
    public abstract class DocumentOverviewViewModelBase<TParent, TParentRepository, TDocumentViewModel> : ComparableOverviewViewModelBase<TDocumentViewModel>
        where TParent : ModelBase
        where TParentRepository : IRepository<TParent>
        where TDocumentViewModel : DocumentViewModel
    {
        private readonly IPhotoService _photoService;
        private readonly IDocumentViewModelFactory _documentViewModelFactory;
        private readonly IDocumentRepository _documentRepository;
        private readonly IDocumentLinkRepository _documentLinkRepository;
        private readonly IMessageQueueChecker _messageQueueChecker;
        protected readonly TParentRepository ParentRepository;
        protected readonly INavigationService NavigationService;
        public ObservableCollection<TDocumentViewModel> DocumentViewModels { get; } = new ObservableCollection<TDocumentViewModel>();
        protected TParent Parent;
        protected int? IdxOfDocumentBeingEdited;
        protected internal int? ParentIdx;
        protected abstract DocumentParentType DocumentParentType { get; }

        protected DocumentOverviewViewModelBase(IViewModelEssentials essentials, INavigationService navigationService, IPhotoService photoService,
            IDocumentViewModelFactory documentViewModelFactory, IDocumentRepository documentRepository, IDocumentLinkRepository documentLinkRepository, IMessageQueueChecker messageQueueChecker,
            TParentRepository parentRepository)
        {
            Essentials = essentials;
            _photoService = photoService;
            _documentViewModelFactory = documentViewModelFactory;
            _documentRepository = documentRepository;
            _documentLinkRepository = documentLinkRepository;
            _messageQueueChecker = messageQueueChecker;
            ParentRepository = parentRepository;
            TakePhotoCommand = Essentials.CommandFactory.CreateAwaitedCommand(TakePhoto);
            AttachFileCommand = Essentials.CommandFactory.CreateAwaitedCommand(AttachFile);
            NavigationService = navigationService;
        }
        protected IViewModelEssentials Essentials { get; }
        public bool CanTakePhoto => _photoService.CanTakePhoto;
        public bool IsAttachFileAvailable => true;
        #region Commands

        public DelegateCommand TakePhotoCommand { get; }
        public DelegateCommand AttachFileCommand { get; }

        #endregion
        #region Loading
        protected internal void ReloadDocuments()
        {
            // Without a parent index there are no links to look up, and GetDocumentLinks would
            // throw on ParentIdx.Value.
            if (!ParentIdx.HasValue)
            {
                return;
            }
            DocumentViewModels.Clear();
            IEnumerable<DocumentLink> documentLinks = GetDocumentLinks();
            // Loads each linked document by its index, in link order; sorting happens on insert.
            List<Document> documents = documentLinks.Select(documentLink => _documentRepository.GetByIdx(documentLink.DocumentIdx)).ToList();
            foreach (Document document in documents)
            {
                addDocumentViewModel(createDocumentViewModel(document));
            }
        }
        protected internal void UpdateDocument(int? idx)
        {
            // Removes the old row first, so a document that no longer exists simply disappears
            // from the list.
            removeDocFromDocumentsList(idx);
            if (!_documentRepository.TryGetByIdx(idx, out Document document))
            {
                return;
            }
            addDocumentViewModel(createDocumentViewModel(document));
        }

        #endregion
        #region Actions

        protected internal virtual IEnumerable<DocumentLink> GetDocumentLinks()
        {
            // Parent type is matched on the enum's name; both values are copied to locals so the
            // predicate holds plain values.
            string parentType = DocumentParentType.ToString();
            int parentIdx = ParentIdx.Value;
            // ToList runs the query now rather than at enumeration.
            return _documentLinkRepository.FindSet(dl => dl.ParentType == parentType && dl.ParentIdx == parentIdx).ToList();
        }

        protected virtual async Task TakePhoto()
        {
            // The photo service result goes through TryAddDocument, which ignores a null document
            // or one without a file name.
            TryAddDocument(await _photoService.TakePhoto(DocumentParentType, ParentIdx));
        }

        protected virtual async Task AttachFile()
        {
            TryAddDocument(await _photoService.AttachFile(DocumentParentType, ParentIdx));
        }

        protected virtual TDocumentViewModel GetDocumentViewModel(Document document)
        {
            // RemoveDocumentFromParent is passed as a callback so each document view model can
            // detach itself from this parent.
            return (TDocumentViewModel)_documentViewModelFactory.GetDocumentViewModel(document, NavigationService, IsEditable, RemoveDocumentFromParent);
        }

        /// <summary>
        /// Try add a document and setup the documentviewmodel
        /// </summary>
        protected virtual void TryAddDocument(Document document)
        {
            if (document?.FileName == null)
            {
                return;
            }
            // Appends to the end instead of using the sorted insert that reloads use.
            DocumentViewModels.Add(createDocumentViewModel(document));
        }

        protected void RemoveDocumentFromParent(int? documentIdx)
        {
            // The link is removed before the orphan check, so the document is deleted only if this
            // was its last link.
            _documentRepository.RemoveLink(DocumentParentType, ParentIdx, documentIdx);
            _documentRepository.RemoveDocIfNoLinkExist(documentIdx);
            removeDocFromDocumentsList(documentIdx);
        }

        private void addDocumentViewModel(TDocumentViewModel vm)
        {
            // Counts leading items the new one does not sort before, stopping at the first it
            // precedes; with rows 1, 3, 5, inserting 4 gives index 2, between 3 and 5.
            int insertIndex = DocumentViewModels.TakeWhile(wf => !ABeforeB(vm, wf)).Count();
            DocumentViewModels.Insert(insertIndex, vm);
        }
        private void removeDocFromDocumentsList(int? documentIdx)
        {
            TDocumentViewModel vm = DocumentViewModels.FirstOrDefault(x => x.Entity.Idx == documentIdx);
            // If no row matches, vm is null and Remove leaves the collection unchanged.
            DocumentViewModels.Remove(vm);
        }
        private TDocumentViewModel createDocumentViewModel(Document document)
        {
            TDocumentViewModel documentViewModel = GetDocumentViewModel(document);
            // Editability can only be narrowed here: a document linked anywhere with a queued
            // message becomes read-only.
            documentViewModel.IsEditable = documentViewModel.IsEditable && !isQueued(document) && IsOtherwiseEditable(documentViewModel);
            return documentViewModel;
        }
        private bool isQueued(Document document)
        {
            int? documentIdx = document.Idx;
            // Looks at links to every parent, not just this one.
            IEnumerable<DocumentLink> links = _documentLinkRepository.FindSet(dl => dl.DocumentIdx == documentIdx);
            return links.Any(link => _messageQueueChecker.IsQueued(link, null));
        }
        /// <summary>
        /// Override point for subclasses to block editing per document; the default allows it.
        /// </summary>
        public virtual bool IsOtherwiseEditable(TDocumentViewModel vm)
        {
            return true;
        }
        #endregion
    }
}
