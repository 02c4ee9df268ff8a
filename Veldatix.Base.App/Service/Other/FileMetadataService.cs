/*
 * Classifies file names by extension against a fixed list of five image extensions, comparing
 * lower-cased extensions that include the leading dot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Veldatix.Base.App.Service.Other
{
    public static class FileMetadataService
    {
        private static readonly string[] _imageFileExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };

        public static bool IsImageDocument(string fileName)
        {
            // Path.GetExtension("photo.JPG") gives ".JPG", which is lowered to ".jpg" and matches.
            return !string.IsNullOrEmpty(fileName) && _imageFileExtensions.Contains(Path.GetExtension(fileName).ToLowerInvariant());
        }

        public static IEnumerable<string> GetAllowedImageFileExtensions(IEnumerable<string> allowedFileExtensions)
        {
            // A null list falls back to the full image list. Otherwise entries such as "PNG" or "
            // jpg" match after normalize, but they are returned as written, not normalized.
            return allowedFileExtensions?.Where(x => _imageFileExtensions.Contains(normalize(x))) ?? _imageFileExtensions;
        }

        public static bool IsExtensionAllowed(string fileName, IEnumerable<string> allowedFileExtensions)
        {
            var extension = Path.GetExtension(fileName ?? string.Empty).ToLowerInvariant();
            // A null list allows every file. A name with no extension gives an empty string, which
            // never matches, because normalize gives each entry a leading dot.
            return allowedFileExtensions == null || allowedFileExtensions.Any(x => normalize(x) == extension);
        }

        private static string normalize(string extension)
        {
            extension = extension.Trim().ToLowerInvariant();
            return extension.StartsWith(".") ? extension : "." + extension;
        }
    }
}
