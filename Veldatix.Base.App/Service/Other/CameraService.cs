/*
 * Captures a photo with the platform media picker and returns its bytes as a rewound memory
 * stream. It publishes CameraOpened, then either PhotoCancelled or PhotoCompleted, through the
 * event aggregator. The captured file is rotated in place through IPhotoRotate before it is read,
 * and the temporary file is deleted afterwards. A cancelled capture yields an empty stream rather
 * than null.
 */
using Veldatix.Base.App.Interface.Messages;
using Veldatix.Base.App.Interface.Services;
using Prism.Events;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Veldatix.Base.App.Service.Other
{
    public class CameraService : ICameraService
    {
        static string _photoFileFormat = ".jpg";
        private readonly IEventAggregator _eventAggregator;
        private readonly IPhotoRotate _rotate;

        public string PhotoFileFormat => _photoFileFormat;

        public bool IsCameraAvailable => MediaPicker.IsCaptureSupported;

        public CameraService(IEventAggregator eventAggregator, IPhotoRotate rotate)
        {
            _eventAggregator = eventAggregator;
            _rotate = rotate;
        }

        public async Task<Stream> TakePhotoAsync()
        {
            _eventAggregator.GetEvent<CameraOpened>().Publish();

            var image = await MediaPicker.CapturePhotoAsync();
            var memoryStream = new MemoryStream();

            // A null result or empty path counts as cancelled, and the caller gets a stream with
            // Length 0.
            if (string.IsNullOrEmpty(image?.FullPath))
            {
                _eventAggregator.GetEvent<PhotoCancelled>().Publish();

                return memoryStream;
            }

            _eventAggregator.GetEvent<PhotoCompleted>().Publish();

            // Rotation happens before reading, so the returned bytes hold the corrected
            // orientation.
            await _rotate.Rotate(image.FullPath);

            var filename = image.FullPath;
            using (var fileStream = await image.OpenReadAsync())
            {
                // Presizing to the file length avoids regrowth during the copy; the copy then
                // writes from position 0 over that space.
                memoryStream.SetLength(fileStream.Length);
                await fileStream.CopyToAsync(memoryStream);
            }

            // Rewound because the copy left the position at the end.
            memoryStream.Position = 0;

            // Deleted only after the file stream is disposed; if the file is already gone nothing
            // happens.
            deleteTempFile(filename);

            return memoryStream;
        }

        private static void deleteTempFile(string filename)
        {
            var file = new FileInfo(filename);

            if (file.Exists)
            {
                file.Delete();
            }
        }
    }
}
