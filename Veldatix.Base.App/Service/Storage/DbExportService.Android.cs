/*
 * Android export service that chooses where database backups are written and makes the finished
 * archive visible in the public Downloads area. Below SDK 29 the archive is already written to the
 * public Downloads directory, so it is returned unchanged. From SDK 29 on, it is written under the
 * app's documents folder and copied into Downloads through the MediaStore content resolver.
 */
using System.IO;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Provider;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Plugin.CurrentActivity;
using Prism.Services;
using Xamarin.Essentials.Interfaces;

namespace Veldatix.Base.App.Service.Storage
{
    public class DbExportService: DbExportServiceBase
    {
        /// <summary>
        /// Chosen once when the instance is created, based on the SDK level of the running device.
        /// </summary>
        public override string DocumentPath { get; } = (int)Build.VERSION.SdkInt < 29 ? 
            Android.OS.Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads).AbsolutePath
            : System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "BELLALIO.Apps", "Backup");
        
        public DbExportService(ISqliteStorage sqliteStorage, ISqliteBlobStorage sqliteBlobStorage,
            ISqliteEventlogStorage sqliteEventlogStorage, IAppConfigRepository appConfigRepository, IDeviceService deviceService,
            IVersionService versionService, IPreferences preferences)
            : base(sqliteStorage, sqliteBlobStorage, sqliteEventlogStorage, appConfigRepository, deviceService, versionService, preferences)
        {
        }

        protected override string MoveToPublicFolder(string archiveFilePath)
        {
            // On older SDKs DocumentPath already points at public Downloads, so no copy is needed.
            if ((int)Build.VERSION.SdkInt < 29)
            {
                return archiveFilePath;
            }
            
            using (var reader = File.OpenRead(archiveFilePath))
            {
                // The file name is the part of the stream's path after the last slash.
                var archiveFileName = reader.Name.Split('/').Last();
                
                var contentValues = new ContentValues();
                contentValues.Put(MediaStore.IMediaColumns.DisplayName, archiveFileName);
                contentValues.Put(MediaStore.IMediaColumns.MimeType, "application/zip");
                // MediaStore places the new entry in Downloads under the same file name, typed as
                // a zip archive.
                contentValues.Put(MediaStore.IMediaColumns.RelativePath, Environment.DirectoryDownloads);

                var contentResolver = CrossCurrentActivity.Current.AppContext.ContentResolver;
                var filesUri = MediaStore.Files.GetContentUri(MediaStore.VolumeExternal);
                var finalUri = contentResolver.Insert(filesUri, contentValues);

                using (var writer = contentResolver.OpenOutputStream(finalUri))
                {
                    reader.CopyTo(writer);
                    writer.Flush();
                    writer.Close();

                    // Returns a path relative to shared storage instead of the absolute source
                    // path; the archive in the documents folder is left in place.
                    return $"{Environment.DirectoryDownloads}/{archiveFileName}";
                }
            }
        }
    }
}
