/*
 * Builds file and folder paths beneath the app folder inside a storage root, first stripping
 * leading and trailing slashes from the inputs.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace Veldatix.Base.App.Service.Other
{
    public static class PathExtensions
    {
        public const string AppFolderName = "Contoso.Apps";

        private static readonly string _sortableDateFormat = "s";

        public static string ConvertToStorageAppFolderFilePath(string relativeFilePath, string storageRootFolder)
        {
            relativeFilePath = TrimSlashes(relativeFilePath);
            storageRootFolder = TrimSlashes(storageRootFolder);

            // Example: "/docs/a.pdf" with root "/data/" gives file "a.pdf" and folder "docs".
            // These combine into data, the app folder, docs and a.pdf, with "/" prefixed on every
            // platform except UWP.
            var fileName = Path.GetFileName(relativeFilePath) ?? DateTime.Now.ToLocalTime().ToString(_sortableDateFormat);

            var relativeFolder = Path.GetDirectoryName(relativeFilePath) ?? "";
            var storageFilePath = Path.Combine(ConvertToStorageAppFolder(relativeFolder, storageRootFolder), fileName);
            return Device.RuntimePlatform == Device.UWP ? storageFilePath : Path.Combine("/", storageFilePath);
        }

        public static string ConvertToStorageAppFolder(string relativeFolder, string storageRootFolder)
        {
            relativeFolder = TrimSlashes(relativeFolder);
            storageRootFolder = TrimSlashes(storageRootFolder);

            var storagePath = Path.Combine(Path.Combine(storageRootFolder, AppFolderName), relativeFolder);
            return storagePath;
        }

        public static string TrimSlashes(this string input)
        {
            // Trims forward slashes first and then backslashes, so "/a\" becomes "a"; a null input
            // throws.
            return input.Trim('/').Trim('\\');
        }
    }
}
