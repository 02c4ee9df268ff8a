/*
 * Fixes a photo file's orientation in place from its EXIF data, through the Media plugin's Android
 * implementation, with rotation turned on in the options.
 */
using Android.Media;
using Veldatix.Base.App.Interface.Services;
using System.Threading.Tasks;
using Abstractions = Plugin.Media.Abstractions;

namespace Veldatix.Base.App.Service.Other
{
    public class PhotoRotate : IPhotoRotate
    {
        public async Task Rotate(string path)
        {
            var exif = new ExifInterface(path);
            var pickMedia = new Abstractions.PickMediaOptions { RotateImage = true };
            await (Plugin.Media.CrossMedia.Current as Plugin.Media.MediaImplementation).FixOrientationAndResizeAsync(path, pickMedia, exif);
        }
    }
}
