/*
 * Builds Document records from a camera photo or a user-picked file, and picks an image source to
 * display a document. TakePhoto, AttachImageFile and AttachFile each produce a file name and
 * bytes, then pass them to storeDocument. storeDocument saves the document with a thumbnail, links
 * it to a parent by Guid or int id, and writes the file bytes as a blob. PickFile shows a
 * localized alert for permission, platform, invalid-file and extension failures, and returns a
 * FileBasicInfo whose IsFileInfoValid and IsExtensionAllowed flags the attach methods check before
 * storing. The photo size limit and the message size limit are read from app setup each time they
 * are used.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Localization;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Veldatix.Base.App.Service.Other
{
    public class PhotoService : IPhotoService
    {
        /// <summary>
        /// Localized strings for the title, message and button text of every alert shown by this
        /// service.
        /// </summary>
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        private readonly ILoggedMethodRunner _loggedMethodRunner;
        private readonly IAllowedFileExtensionRepository _allowedFileExtensionRepository;
        private readonly IPhotoConverter _photoConverter;
        private readonly ICameraService _cameraService;
        private readonly IPageDialogService _pageDialogService;
        private readonly IFilePickerService _filePickerService;
        private readonly IDocumentService _documentService;
        private readonly IDocumentRepository _documentRepository;
        private readonly IBlobExtensionFactory _blobExtensionFactory;
        private readonly IPhotoServiceOnPlatform _photoServiceOnPlatform;
        private readonly IAppSetupRepository _setupRepository;

        /// <summary>
        /// Read from setup on each access, not cached. A value of zero or less turns off photo
        /// resizing in TakePhoto.
        /// </summary>
        private decimal maxPhotoSizeInMb => _setupRepository.Get().MaxPhotoSizeInMb;

        public PhotoService(
            ILoggedMethodRunner loggedMethodRunner,
            IAllowedFileExtensionRepository allowedFileExtensionRepository,
            ICameraService cameraService,
            IPageDialogService pageDialogService,
            IFilePickerService filePickerService,
            IDocumentService documentService,
            IDocumentRepository documentRepository,
            IBlobExtensionFactory blobExtensionFactory,
            IPhotoServiceOnPlatform photoServiceOnPlatform,
            IAppSetupRepository setupRepository,
            IPhotoConverter photoConverter)
        {
            _loggedMethodRunner = loggedMethodRunner;
            _allowedFileExtensionRepository = allowedFileExtensionRepository;
            _cameraService = cameraService;
            _pageDialogService = pageDialogService;
            _filePickerService = filePickerService;
            _documentService = documentService;
            _documentRepository = documentRepository;
            _blobExtensionFactory = blobExtensionFactory;
            _photoServiceOnPlatform = photoServiceOnPlatform;
            _setupRepository = setupRepository;
            _photoConverter = photoConverter;
        }

        public bool CanTakePhoto => _cameraService.IsCameraAvailable;

        /// <summary>
        /// Treats a null thumbnail and an empty thumbnail the same way: both fall back to the
        /// document service's default icon.
        /// </summary>
        public ImageSource GetDefaultThumbnail(Document document)
        {
            if (document.Thumbnail == null || !document.Thumbnail.Any())
            {
                return _documentService.GetDefaultIcon(document);
            }

            return _photoConverter.ToImageSource(document.Thumbnail);
        }

        /// <summary>
        /// Uses blobFile only when the document is bound to a blob and its file name counts as an
        /// image. Otherwise it returns the default icon and blobFile is ignored.
        /// </summary>
        public ImageSource GetExamplePicture(Document document, byte[] blobFile)
        {
            if (document.IsBlobBinded() && FileMetadataService.IsImageDocument(document.FileName))
            {
                return _photoConverter.ToImageSource(blobFile);
            }

            return _documentService.GetDefaultIcon(document);
        }

        public async Task<Document> TakePhoto(DocumentParentType parentType, object parentId)
        {
            // Starts as a new Document that has not been stored. It is returned unchanged when the
            // photo is empty or when the permission exception is caught.
            var document = new Document();
            await _loggedMethodRunner.TryCatchMethodAsync(async () =>
            {
                try
                {
                    var photo = await _cameraService.TakePhotoAsync();
                    // A zero-length photo ends the lambda, so nothing is stored and the caller
                    // gets the unsaved Document.
                    if (photo.Length == 0)
                        return;

                    var bytes = _photoConverter.ToBytes(photo);
                    // A fresh Guid plus the camera's photo format suffix gives each photo its own
                    // file name.
                    var fileInfo = new FileBasicInfo
                    {
                        FileName = $"{Guid.NewGuid()}{_cameraService.PhotoFileFormat}",
                    };
                    // When a limit is set, the platform service resizes the bytes using the
                    // megabyte limit. Otherwise the converted bytes are stored as they are.
                    if (maxPhotoSizeInMb > 0)
                    {
                        fileInfo.DataArray = await _photoServiceOnPlatform.ResizeImage(bytes, maxPhotoSizeInMb);
                    }
                    else
                    {
                        fileInfo.DataArray = bytes;
                    }

                    document = await storeDocument(fileInfo, parentType, parentId);
                    photo.Dispose();
                }
                catch (PermissionException)
                {
                    // A Xamarin.Essentials PermissionException during capture or storing shows the
                    // storage-permission alert instead of being passed on.
                    await _pageDialogService.DisplayAlertAsync(_res.Error, _res.msgStoragePermissionDenied, _res.OK);
                }
            });
            return document;
        }

        /// <summary>
        /// Narrows the configured extension codes to image ones before picking. Returns null unless
        /// the picked file is valid and allowed. Unlike AttachFile, it applies no message-size
        /// check.
        /// </summary>
        public async Task<Document> AttachImageFile(DocumentParentType parentType, object parentId)
        {
            var allowedFileExtensions = _allowedFileExtensionRepository.FindAll().Select(f => f.Code);
            var allowedImageFileExtensions = FileMetadataService.GetAllowedImageFileExtensions(allowedFileExtensions);

            var file = await PickFile(allowedImageFileExtensions);

            if (file.IsFileInfoValid && file.IsExtensionAllowed)
            {
                return await storeDocument(file, parentType, parentId);
            }

            return null;
        }

        public async Task<Document> AttachFile(DocumentParentType parentType, object parentId)
        {
            var allowedFileExtensions = _allowedFileExtensionRepository.FindAll().Select(f => f.Code);
            var file = await PickFile(allowedFileExtensions);
            // The size check runs before the validity checks and shows its own alert. A file that
            // is too large returns null before the extension flags are looked at.
            if (!fileSizeIsUnderNstLimit(file))
            {
                return null;
            }

            if (file.IsFileInfoValid && file.IsExtensionAllowed)
            {
                return await storeDocument(file, parentType, parentId);
            }

            return null;
        }

        /// <summary>
        /// Estimates the Base64-encoded size as FileSize times 1.34 plus 1024. Example: 1,000,000
        /// gives 1,341,024, which passes only if it is strictly below NSTMaxMessageSize.
        /// </summary>
        private bool fileSizeIsUnderNstLimit(IFileBasicInfo fileInfo)
        {
            var base64FileSize = fileInfo.FileSize * 1.34m + 1024m;
            var nstMaxMessageSize = _setupRepository.Get().NSTMaxMessageSize;
            if (base64FileSize < nstMaxMessageSize)
            {
                return true;
            }

            // The alert is not awaited, so false is returned without waiting for the dialog to
            // close.
            _pageDialogService.DisplayAlertAsync(_res.Error, _res.FileSizeExceedsNstLimit, _res.OK);
            return false;
        }

        /// <summary>
        /// fileInfo starts as a default FileBasicInfo and is returned as is when permission is
        /// denied, the platform is unsupported, or the pick is cancelled. After a successful pick,
        /// IsExtensionAllowed is set from the extension check.
        /// </summary>
        public async Task<IFileBasicInfo> PickFile(System.Collections.Generic.IEnumerable<string> allowedFileExtensions)
        {
            IFileBasicInfo fileInfo = new FileBasicInfo();
            await _loggedMethodRunner.TryCatchMethodAsync(async () =>
            {
                try
                {
                    fileInfo = await _filePickerService.PickFileAsync(allowedFileExtensions);
                }
                catch (UnauthorizedAccessException)
                {
                    await _pageDialogService.DisplayAlertAsync(_res.Error, _res.msgStoragePermissionDenied, _res.OK);
                    return;
                }
                catch (PlatformNotSupportedException)
                {
                    await _pageDialogService.DisplayAlertAsync(_res.Error, _res.msgCanNotPickFile, _res.OK);
                    return;
                }
                catch (OperationCanceledException)
                {
                    // Cancelling the picker is silent: no alert, and the default fileInfo is
                    // returned.
                    return;
                }

                if (!fileInfo.IsFileInfoValid)
                {
                    await _pageDialogService.DisplayAlertAsync(_res.Error, _res.msgPickedFileNull, _res.OK);
                    return;
                }

                // Path.GetExtension keeps the leading dot, so "scan.pdf" gives ".pdf". A name with
                // no extension gives an empty string.
                var extension = Path.GetExtension(fileInfo.FileName);
                fileInfo.IsExtensionAllowed = FileMetadataService.IsExtensionAllowed(extension, allowedFileExtensions);

                if (!fileInfo.IsExtensionAllowed)
                {
                    await _pageDialogService.DisplayAlertAsync(_res.Error, _res.msgNotAllowedFileExtension, _res.OK);
                }
            });

            return fileInfo;
        }

        /// <summary>
        /// Steps run in order: build the thumbnail, insert the document, link it to the parent,
        /// then write the blob. The insert must come first because the int link uses document.Idx
        /// read after Insert.
        /// </summary>
        private async Task<Document> storeDocument(IFileBasicInfo file, DocumentParentType parentType, object parentId)
        {
            var thumbnail = await _documentService.GetDocumentThumbnail(file.DataArray, file.FileName);

            var document = new Document
            {
                SystemId = Guid.NewGuid(),
                CreationDate = DateTime.Now,
                FileSizeInBytes = file.DataArray.Length,
                Thumbnail = thumbnail,
                FileName = file.FileName,
                IsReadByUser = true
            };

            // Truncation happens before Insert, so the stored file name and description already
            // fit their maximum lengths.
            document.TruncateFileNameToMaxLength();
            document.TruncateDescriptionToMaxLength();

            _documentRepository.Insert(document, InsertOptions.UpdateIdx);

            switch (parentId)
            {
                // A Guid parent is linked through the document's SystemId, while an int parent is
                // linked through its Idx.
                case Guid parentGuidId:
                    _documentRepository.CreateLink(parentType, parentGuidId, document.SystemId);
                    break;
                case int parentIntId:
                    _documentRepository.CreateLink(parentType, parentIntId, document.Idx);
                    break;
                default:
                    // By this point the document has already been inserted. Only Guid and int
                    // parent ids reach a link; null is reported as "null".
                    throw new ArgumentException($"type not supported ({parentId?.GetType()?.Name ?? "null"})", nameof(parentId));
            }

            // The blob is written last, through an extension the factory builds for this document
            // and repository.
            var blobDocument = _blobExtensionFactory.GetBlobExtension(document, _documentRepository);
            blobDocument.InsertBlob(file.DataArray);

            return document;
        }
    }
}
