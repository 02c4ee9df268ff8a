/*
 * Converts photo data between byte arrays, Base64 text, streams and Xamarin.Forms image sources.
 */
using System;
using System.IO;
using Veldatix.Base.App.Interface.Services;
using Xamarin.Forms;

namespace Veldatix.Base.App.Service.Other
{
    public class PhotoConverter : IPhotoConverter
    {
        public ImageSource ToImageSource(byte[] photoBytes)
        {
            // The factory creates a new stream on each call so the image can be loaded more than
            // once; a null array yields an empty stream.
            return ImageSource.FromStream(()=> new MemoryStream(photoBytes ?? new byte[0]));
        }

        public string ToBase64(byte[] photoBytes)
        {
            return Convert.ToBase64String(photoBytes);
        }

        public byte[] ToBytes(string photoAsBase64)
        {
            return Convert.FromBase64String(photoAsBase64);
        }

        /// <inheritdoc />
        public byte[] ToBytes(Stream input)
        {
            if (input is MemoryStream memoryStream)
            {
                return memoryStream.ToArray();
            }

            using (var ms = new MemoryStream())
            {
                if (input.CanSeek)
                {
                    // Preallocating avoids repeated regrowth. The later SetLength trims the buffer
                    // to the bytes actually copied from the input's current position, dropping
                    // unused preallocated space.
                    ms.SetLength(input.Length);
                }
                input.CopyTo(ms);
                ms.SetLength(ms.Position);
                return ms.ToArray();
            }
        }
    }
}
