/*
 * Shrinks, re-encodes and thumbnails images with Android Bitmap APIs, and every image it encodes
 * is JPEG. ResizeImage first tries a full-size re-encode at quality 80. If that is still too
 * large, it scales both sides by one computed factor and steps the quality down until the result
 * fits.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using Veldatix.Base.App.Interface.Services;

namespace Veldatix.Base.App.Droid.Services
{
    /// <summary>
    /// Use of Android graphics library for Image resizing.
    /// </summary>
    public class PhotoServiceOnPlatform : IPhotoServiceOnPlatform
    {
        private const int _bytesInMb = 1024 * 1024;
        private readonly BitmapFactory.Options _bitmapFactorOptions = new BitmapFactory.Options { InJustDecodeBounds = false };

        private const double _maximumMarginFactor = 0.25d;

        public async Task<byte[]> ResizeImage(byte[] originalBytes, decimal maxSizeInMb)
        {
            // A zero limit means no limit, so the original bytes come back without re-encoding.
            if (maxSizeInMb == 0)
                return originalBytes;

            var maxSizeInBytes = (double)(maxSizeInMb * _bytesInMb);

            //Nothing to resize as the incoming image is smaller than required
            if (originalBytes.Length <= maxSizeInBytes)
                return originalBytes;

            var bitmap = createBitmap(originalBytes);

            var originalWidth = bitmap.Width;
            var originalHeight = bitmap.Height;

            // The first try keeps the original size and only re-encodes at quality 80.
            byte[] resizedImageBytes = resizeImageToDimensions(bitmap, originalWidth, originalHeight, 80);

            if (resizedImageBytes.Length <= maxSizeInBytes)
                return resizedImageBytes;

            // The scale factor is the square root of the needed shrink, because bytes follow pixel
            // area, divided by a margin. For example, 4,000,000 bytes re-encoded to 2,000,000 with
            // a 1,048,576-byte limit gives a margin of 1 + 0.25 × 0.5 = 1.125. The factor is then
            // √0.524 / 1.125 ≈ 0.644, so 4000×3000 becomes 2574×1930.
            var maximumMarginFactor = 1 + (_maximumMarginFactor * ((double)resizedImageBytes.Length / (double)originalBytes.Length));
            var sizeFactor = (Math.Sqrt(maxSizeInBytes / resizedImageBytes.Length)) / maximumMarginFactor;
            var qualities = new int[] { 80, 75, 70, 60, 50, 25, 10, 1 };

            foreach (var quality in qualities)
            {
                // Decoded again each round because the previous encode recycled the bitmap.
                bitmap = createBitmap(originalBytes);
                resizedImageBytes = resizeImageToDimensions(bitmap, (int)(originalWidth * sizeFactor), (int)(originalHeight * sizeFactor), quality);

                if (resizedImageBytes.Length <= maxSizeInBytes)
                    return resizedImageBytes;
            }

            // If even quality 1 at the scaled size does not fit, an empty array is returned.
            return await Task.FromResult(new byte[0]);
        }

        public Task<byte[]> ConvertToJpegAsync(byte[] originalBytes)
        {
            var photo = createBitmap(originalBytes);

            return Task.Factory.StartNew(() =>
            {
                return resizeImageToDimensions(photo, photo.Width, photo.Height, 80);
            });
        }

        /// <summary>
        /// Scales to exactly the given size without keeping aspect ratio, encodes as JPEG and
        /// recycles both bitmaps, so the caller's bitmap cannot be used afterwards.
        /// </summary>
        private byte[] resizeImageToDimensions(Bitmap originalPhoto, int newWidth, int newHeight, int quality)
        {
            Bitmap resizedBitmap = Bitmap.CreateScaledBitmap(originalPhoto, newWidth, newHeight, false);

            using (var stream = new MemoryStream())
            {
                resizedBitmap.Compress(Bitmap.CompressFormat.Jpeg, quality, stream);
                resizedBitmap.Recycle();
                originalPhoto.Recycle();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Takes height before width. It fits the image inside the box, keeps the aspect ratio and
        /// never enlarges. For example, 4000×3000 into 200×200 gives ratio min(0.05, 0.0667) =
        /// 0.05, which yields 200×150 encoded at quality 95.
        /// </summary>
        private byte[] createThumbnail(Bitmap originalPhoto, int maxHeight, int maxWidth)
        {
            var ratio = Math.Min((decimal)maxWidth / originalPhoto.Width, (decimal)maxHeight / originalPhoto.Height);
            if (ratio > 1)
            {
                ratio = 1;
            }

            var newWidth = ratio * originalPhoto.Width;
            var newHeight = ratio * originalPhoto.Height;

            return resizeImageToDimensions(originalPhoto, (int)newWidth, (int)newHeight, 95);
        }

        private Bitmap createBitmap(byte[] originalBytes)
        {
            return BitmapFactory.DecodeByteArray(originalBytes, 0, originalBytes.Length, _bitmapFactorOptions);
        }

        /// <summary>
        /// Decoding and encoding both run on the calling thread, and the returned task is already
        /// complete.
        /// </summary>
        public async Task<byte[]> CreateThumbnailAsync(byte[] originalBytes, int maxHeight, int maxWidth)
        {
            var bitmap = createBitmap(originalBytes);
            return await Task.FromResult(createThumbnail(bitmap, maxHeight, maxWidth));
        }
    }
}
