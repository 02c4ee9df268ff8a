/*
 * Shows an issue's photos in two groups, before and after, on top of the shared grouped documents
 * tab. A photo's group is kept as a document usage record tied to the issue, so each step that
 * changes documents keeps these records in line. TakePhoto asks which kind of photo to take,
 * TryAddDocument writes the usage, and DeleteDocument removes the usages before the document.
 * GetDocuments and the group check read the usages back. The issue is reloaded on each appearance,
 * and a closed issue makes the tab read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;
using DocumentUsage = Veldatix.Torvalix.App.Model.Models.DocumentUsage;
using IDocumentUsageRepository = Veldatix.Torvalix.App.Interface.Repositories.IDocumentUsageRepository;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public sealed class IssuePhotosTabViewModel : GroupedDocumentsTabViewModel<Issue, IIssueRepository>
    {
        private readonly IDocumentUsageRepository _documentUsageRepository;
        /// <summary>
        /// TakePhoto sets this from the user's choice, and TryAddDocument writes it onto the usage
        /// it creates. Until a choice is made, it holds the enum's default value.
        /// </summary>
        private DocumentUsageType _documentUsageType;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public IssuePhotosTabViewModel(
            IViewModelEssentials viewModelEssentials,
            INavigationService navigationService,
            ITorvalixDocumentRepository documentRepository,
            IDocumentLinkRepository documentLinkRepository,
            IDocumentUsageRepository documentUsageRepository,
            IIssueRepository issueRepository,
            IUserSettingsRepository userSettingsRepository,
            Lazy<IDocumentReplicator> documentReplicator,
            IMessageQueueChecker messageQueueChecker,
            ITorvalixDocumentViewModelFactory torvalixDocumentViewModelFactory,
            IPhotoService photoService,
            IDocumentFilterService documentFilterService,
            IEventSubscriber eventSubscriber,
            Guid? projectId,
            Guid? issueId,
            bool isEditable)
            : base(viewModelEssentials, navigationService, documentRepository, documentLinkRepository,
                issueRepository, userSettingsRepository, documentReplicator, messageQueueChecker,
                torvalixDocumentViewModelFactory, photoService, documentFilterService, eventSubscriber,
                AppPageType.Issue, projectId, issueId, isEditable)
        {
            _documentUsageRepository = documentUsageRepository;

            // Attach and send are hidden. TakePhoto is the path here that records a before or
            // after usage for a new document.
            IsAttachFileButtonVisible = false;
            IsSendDocumentsButtonVisible = false;

            // Group A holds before photos and group B after photos.
            // BelongsDocumentToDocumentGroupA decides the split.
            DocumentGroupA = new DocumentGroup(_res.BeforePhoto);
            DocumentGroupB = new DocumentGroup(_res.AfterPhoto);

            // On tablets, documents are loaded during construction.
            if (AppDevice.IsTablet())
            {
                ReloadDocumentViewModels();
            }
        }

        /// <summary>
        /// The full name selects the Torvalix DocumentParentType enum. GetDocuments compares its
        /// string form with a link's ParentType.
        /// </summary>
        protected override DocumentParentType DocumentParentType => Veldatix.Torvalix.App.Model.Enums.DocumentParentType.Issue;

        public override void OnPageAppearing()
        {
            // The issue is fetched again before the base logic runs, so the current status decides
            // whether the tab is editable.
            Parent = ParentRepository.GetById(ParentId);
            IsEditable = Parent.Status != IssueStatusType.Closed;

            base.OnPageAppearing();
        }

        protected override IEnumerable<Document> GetDocuments()
        {
            // Only usages tagged as before or after photos for this issue are taken. Other usage
            // types are ignored.
            var documentUsages = _documentUsageRepository.FindSet(
                    x => x.LinkedToType == LinkedToType.Issue && x.LinkedToId == ParentId && (x.Usage == DocumentUsageType.BeforePhoto || x.Usage == DocumentUsageType.AfterPhoto))
                .ToList();

            // With no usages there is nothing to show, so the link and document queries are
            // skipped.
            if (documentUsages.IsNullOrEmpty())
            {
                return new List<Document>();
            }

            var parentType = DocumentParentType.ToString();
            // Links are matched on the parent's SystemId, while usages above are matched on
            // ParentId.
            var documentLinks = DocumentLinkRepository.FindSet(x => x.ParentType == parentType && x.ParentId == Parent.SystemId).ToList();

            // A document is returned only when it has a before or after usage and is also linked
            // to this issue. For example, three usages of which two documents are still linked
            // yield two documents.
            return DocumentRepository.FindSetByField<Document, Guid?>(nameof(Document.SystemId), documentUsages.Select(x => x.DocumentId))
                .Where(x => documentLinks.Any(y => y.DocumentId == x.SystemId))
                .ToList();
        }

        protected override async Task TakePhoto()
        {
            var buttons = new[] { _res.BeforePhoto, _res.AfterPhoto };

            // The choice is compared by label text. Cancel, or any answer other than the two photo
            // labels, ends without taking a photo.
            var selectedPhotoType = await Essentials.PageDialogService.DisplayActionSheetAsync(_res.Photo, _res.Cancel, null, buttons);

            if (selectedPhotoType == _res.BeforePhoto)
            {
                _documentUsageType = DocumentUsageType.BeforePhoto;
            }
            else if (selectedPhotoType == _res.AfterPhoto)
            {
                _documentUsageType = DocumentUsageType.AfterPhoto;
            }
            else
            {
                return;
            }

            // The base photo flow runs with the usage type already set.
            await base.TakePhoto();
        }

        protected override TorvalixDocumentViewModel CreateDocumentViewModel(Document document)
        {
            var documentViewModel = base.CreateDocumentViewModel(document);
            // Linking is switched off for every document view model in this tab.
            documentViewModel.IsLinkCommandEnabled = false;

            return documentViewModel;
        }

        protected override bool TryAddDocument(Document document)
        {
            // For a null document, or one with no file name, no usage is written and false is
            // returned.
            if (document?.FileName == null)
            {
                return false;
            }

            var documentUsage = new DocumentUsage { ProjectId = ProjectId, LinkedToType = LinkedToType.Issue, LinkedToId = ParentId, DocumentId = document.SystemId, Usage = _documentUsageType };
            // The usage is inserted before the base add and is tagged with the type chosen in
            // TakePhoto.
            _documentUsageRepository.Insert(documentUsage, InsertOptions.CreateOffline);

            return base.TryAddDocument(document);
        }

        protected override void DeleteDocument(int? idx)
        {
            var document = DocumentRepository.GetByIdx(idx);
            // All usages of this document on this issue are removed before the base deletes the
            // document itself.
            var documentUsages = _documentUsageRepository.FindSet(x => x.LinkedToType == LinkedToType.Issue && x.LinkedToId == ParentId && x.DocumentId == document.SystemId).ToList();

            _documentUsageRepository.DeleteSet(documentUsages);
            base.DeleteDocument(idx);
        }

        protected override bool BelongsDocumentToDocumentGroupA(TorvalixDocumentViewModel documentViewModel)
        {
            // True only when a BeforePhoto usage exists for this issue and document.
            return _documentUsageRepository.Exists(x => x.LinkedToType == LinkedToType.Issue && x.LinkedToId == ParentId && x.DocumentId == documentViewModel.Entity.SystemId && x.Usage == DocumentUsageType.BeforePhoto);
        }
    }
}
