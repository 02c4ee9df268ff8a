/*
 * Lets the user edit a stored document photo. Initialize loads the document by index and copies
 * its blob's bytes into the image that the view edits. On leaving, the user is asked whether to
 * save the changes. On confirmation, a new thumbnail is made from the edited image, the document
 * and blob are written back, and PhotoEdited is published so the document overviews reload.
 */
using Veldatix.Base.App.Interface.Messages;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System.Threading.Tasks;

namespace Veldatix.Base.App.ViewModel.PageViewModels
{
    public class PhotoEditPageViewModel : BindableBase, INavigatedAware, IInitialize
    {
        private readonly IViewModelEssentials _essentials;
        private readonly IDocumentRepository _documentRepository;
        private readonly ISqliteBlobStorage _sqliteBlobStorage;
        private readonly IPhotoServiceOnPlatform _photoServiceOnPlatform;
        private readonly IDocumentService _documentService;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        private SqliteBlob _blob;
        /// <summary>
        /// Image bytes shared by the view binding and saveImage. Initialize fills this field
        /// directly, so no change notification is raised for the first value.
        /// </summary>
        private byte[] _image;
        private Document _document;

        public PhotoEditPageViewModel(IViewModelEssentials essentials, IDocumentRepository documentRepository, ISqliteBlobStorage sqliteBlobStorage, IPhotoServiceOnPlatform photoServiceOnPlatform, IDocumentService documentService)
        {
            _essentials = essentials;
            _documentRepository = documentRepository;
            _sqliteBlobStorage = sqliteBlobStorage;
            _photoServiceOnPlatform = photoServiceOnPlatform;
            _documentService = documentService;
        }

        public byte[] Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        public void Initialize(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                if (parameters.ContainsKey(NavigationParameterNameBase.Idx))
                {
                    _document = _documentRepository.GetByIdx(parameters.GetValue<int>(NavigationParameterNameBase.Idx));
                    _blob = _sqliteBlobStorage.Get(_document.BlobIdx);
                    // The blob stays referenced so saveImage can update the same record instead of
                    // creating one.
                    _image = _blob.Blob;
                }
            });
        }

        /// <summary>
        /// The interface requires a void method, so the work is placed in a Task-returning method
        /// that can be awaited on its own.
        /// </summary>
        public async void OnNavigatedFrom(INavigationParameters parameters)
        {
            await OnNavigatedFromAsync(parameters);
        }

        internal async Task OnNavigatedFromAsync(INavigationParameters parameters)
        {
            await _essentials.LoggedMethodRunner.TryCatchMethodAsync(async () =>
            {
                // True when the user picks OK. Cancel leaves both the stored document and the blob
                // untouched.
                var drawAgain = await _essentials.PageDialogService.DisplayAlertAsync(_res.Draw, _res.SaveChanges, _res.OK, _res.Cancel);
                if (drawAgain)
                {
                    await saveImage();
                    // Published only after saving completes, so listeners reload the stored data
                    // rather than the previous image.
                    _essentials.EventAggregator.GetEvent<PhotoEdited>().Publish();
                }
            });
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        private async Task saveImage()
        {
            // The thumbnail is regenerated from the edited bytes before anything is stored, using
            // the document service's maximum height and width.
            _document.Thumbnail = await _photoServiceOnPlatform.CreateThumbnailAsync(_image, _documentService.ThumbnailMaxHeight, _documentService.ThumbnailMaxWidth);
            _documentRepository.Modify(_document, false);
            _blob.Blob = _image;
            _sqliteBlobStorage.Update(_blob);
        }
    }
}
