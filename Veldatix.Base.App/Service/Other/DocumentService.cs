/*
 * Turns image bytes into a JPEG thumbnail with SkiaSharp on a background task. It also picks a
 * bundled icon file name for a document by whether FileMetadataService treats its file name as an
 * image.
 */
using System;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Models;
using SkiaSharp;
using Xamarin.Forms;

namespace Veldatix.Base.App.Service.Other
{
    /// <summary>Makes the thumbnails of image documents; other documents show a default icon.</summary>
    public class DocumentService : IDocumentService
    {
        public int ThumbnailMaxHeight => 200;

        public int ThumbnailMaxWidth => 200;

        public Task<byte[]> GetDocumentThumbnail(byte[] docBytes, string fileName)
        {
            return Task.Run(() =>
            {
                // Missing bytes, a non-image name and bytes SkiaSharp cannot decode all give null
                // rather than an exception.
                if (docBytes == null || !FileMetadataService.IsImageDocument(fileName))
                {
                    return null;
                }

                using var bitmap = SKBitmap.Decode(docBytes);
                if (bitmap == null)
                {
                    return null;
                }

                // Fits the bitmap inside 200 by 200, keeps its aspect ratio and never enlarges it:
                // a 1000×500 image gets min(0.2, 0.4) = 0.2 and becomes 200×100, while a 100×50
                // image keeps scale 1.
                var scale = Math.Min(1f, Math.Min((float)ThumbnailMaxWidth / bitmap.Width, (float)ThumbnailMaxHeight / bitmap.Height));
                // Math.Max keeps each side at least one pixel. A 2000×5 image scales by 0.1, and
                // its height of 0.5 would otherwise truncate to 0.
                var info = new SKImageInfo(Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale)));
                using var thumbnail = bitmap.Resize(info, SKFilterQuality.Medium);
                using var image = SKImage.FromBitmap(thumbnail);
                using var data = image.Encode(SKEncodedImageFormat.Jpeg, 80);
                return data.ToArray();
            });
        }

        public ImageSource GetDefaultIcon(Document document)
        {
            return ImageSource.FromFile(FileMetadataService.IsImageDocument(document.FileName) ? "image.png" : "document.png");
        }
    }
}
