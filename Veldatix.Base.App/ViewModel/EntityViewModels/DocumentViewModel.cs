/*
 * Wraps a Document for display and editing: description edits go to the repository at once, the
 * thumbnail comes from the photo service, and OpenDocument opens the contents. Opening runs in a
 * fixed order. First it navigates to the details page, then it downloads through the download view
 * model for the document number unless downloads are prevented. Next it copies the blob index and
 * content version from the repository copy onto the shown entity, and finally it passes the blob
 * and file name to the file open service. Reads prefer the repository copy of the document over
 * the instance held here.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Base.App.ViewModel.Other;
using Prism.Navigation;
using Xamarin.Forms;

namespace Veldatix.Base.App.ViewModel.EntityViewModels
{
    public class DocumentViewModel : ComparableEntityViewModelBase<Document, DocumentViewModel>
    {
        private readonly IBlobExtensionFactory _blobExtensionFactory;
        private readonly Lazy<IFileDownloadViewModelFactory> _fileDownloadViewModelFactory;
        private readonly IPhotoService _photoService;
        private bool _isDownloading;

        protected readonly EmbeddedResources Res = EmbeddedResources.Instance;

        public DocumentViewModel(Document entity, IViewModelEssentials essentials, INavigationService navigationService,
            IRepository<Document> documentRepository, IBlobExtensionFactory blobExtensionFactory,
            Lazy<IFileDownloadViewModelFactory> fileDownloadViewModelFactory, IPhotoService photoService, bool isEditable,
            IFileOpenService fileOpenService, Action<int?> onAfterDeleteAction = null)
            : base(entity, essentials, navigationService, documentRepository, onAfterDeleteAction, isEditable)
        {
            _blobExtensionFactory = blobExtensionFactory;
            _fileDownloadViewModelFactory = fileDownloadViewModelFactory;
            _photoService = photoService;
            FileOpenService = fileOpenService;
            OpenDocument = essentials.CommandFactory.CreateAwaitedCommand(openDocument);
        }

        public IFileOpenService FileOpenService { get; }

        public ICommand OpenDocument { get; }

        public bool IsDownloading
        {
            get => _isDownloading;
            set => SetProperty(ref _isDownloading, value);
        }

        /// <summary>True when the user may not download the contents now.</summary>
        public bool PreventFileDownload { get; set; }

        /// <summary>What the user writes about the document, saved as its other edits are.</summary>
        public string Description
        {
            get => Entity.Description;
            set
            {
                // Skipping equal values avoids a repository write when a binding sets back the
                // value it just read.
                if (Entity.Description == value)
                {
                    return;
                }

                Entity.Description = value;
                // Save runs before RaisePropertyChanged, so listeners see a value already handed
                // to the repository.
                Save(false);
                RaisePropertyChanged();
            }
        }

        /// <summary>The download of the contents (finished once they are on the device); null for a document the backend has not numbered.</summary>
        public FileDownloadViewModel CurrentDownload => string.IsNullOrEmpty(Entity.DocumentNo) ? null : DownloadViewModel;

        /// <summary>
        /// Not cached: each read asks the factory again with the current DocumentNo.
        /// </summary>
        public FileDownloadViewModel DownloadViewModel => _fileDownloadViewModelFactory.Value.GetFileDownloadViewModel(Entity.DocumentNo);

        /// <summary>The contents, when they are on the device.</summary>
        public byte[] BlobFile
        {
            get
            {
                var document = storedDocument();
                // Binding is checked on the repository copy, and a new blob extension is built on
                // each read.
                return document.IsBlobBinded()
                    ? _blobExtensionFactory.GetBlobExtension(document, EntityRepository).GetBlob()
                    : null;
            }
        }

        public ImageSource ThumbNail => _photoService.GetDefaultThumbnail(Entity);

        public bool IsEditableImage => FileMetadataService.IsImageDocument(Entity.FileName);

        /// <summary>A document the back office sent, not one this app made and transmitted.</summary>
        public bool IsAddedFromBackOffice => !string.IsNullOrEmpty(Entity.DocumentNo) && Entity.TransmissionStatus == TransmissionStatus.Open;

        private Document storedDocument()
        {
            // Falls back to the entity held here when TryGetByIdx finds no stored document with
            // its Idx.
            return EntityRepository.TryGetByIdx(Entity.Idx, out var document) ? document : Entity;
        }

        /// <summary>Downloads the contents, or waits for the download of them another view of the document started, and takes them.</summary>
        protected async Task DownloadContent(FileDownloadViewModel download)
        {
            await download.DownloadAsync();
            // Polls every 100 ms while the status stays Started, for example while a download
            // begun by another view is still running. The contents are then taken whatever status
            // the download ends in.
            while (download.DownloadStatus == FileDownloadStatus.Started)
            {
                await Task.Delay(100);
            }

            TakeDownloadedContent();
        }

        /// <summary>After a download, the document shown knows where its contents are kept and which version they are.</summary>
        protected virtual void TakeDownloadedContent()
        {
            var document = storedDocument();
            // Only these three fields are copied; all other fields on Entity are left as they are.
            Entity.BlobIdx = document.BlobIdx;
            Entity.ContentMajorVersion = document.ContentMajorVersion;
            Entity.ContentMinorVersion = document.ContentMinorVersion;
        }

        private async Task openDocument()
        {
            // A second run while one is under way returns at once, because the flag is set before
            // the first await.
            if (IsDownloading)
            {
                return;
            }

            IsDownloading = true;
            try
            {
                // Details navigation is awaited before any download starts.
                await NavigateToDetails();
                var download = CurrentDownload;
                if (download != null && !PreventFileDownload)
                {
                    await DownloadContent(download);
                }

                // Null when no blob is bound, for example when downloads were prevented or the
                // document has no number; in that case no file is opened.
                var blob = BlobFile;
                if (blob != null)
                {
                    await FileOpenService.OpenFile(Entity.FileName, blob);
                }
            }
            finally
            {
                // Runs even when a step throws, so the command can run again.
                IsDownloading = false;
            }
        }
    }
}
