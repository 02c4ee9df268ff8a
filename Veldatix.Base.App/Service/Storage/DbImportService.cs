/*
 * Imports a database backup from a zip archive. It accepts only .zip files, stops token refresh
 * and the message queues, disposes the main, blob and event log storages, and then extracts
 * matching entries over the database files in DocumentPath. Entry names are matched against
 * patterns built from each store's file name with a timestamp inserted before the extension, and
 * each matching entry is written under the plain store name. Any failure is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Interface.Storage;
using ICSharpCode.SharpZipLib.Zip;
using Veldatix.Base.App.Service.Other;

namespace Veldatix.Base.App.Service.Storage
{
    public class DbImportService : IDbImportService
    {
        /// <summary>
        /// Matches a timestamp in the form year-month-day_hour-minute-second, with months 01 to 12,
        /// days 01 to 31, hours 00 to 23, and minutes and seconds 00 to 59.
        /// </summary>
        private const string TimestampRegex = @"[0-9]{4}-(0[1-9]|1[0-2])-(0[1-9]|[1-2][0-9]|3[0-1])_(2[0-3]|[01][0-9])-[0-5][0-9]-[0-5][0-9]";
        private readonly ILoggerService _loggerService;
        private readonly IAutoRefreshTokenService _autoRefreshTokenService;
        private readonly ISqliteStorage _sqliteStorage;
        private readonly ISqliteBlobStorage _sqliteBlobStorage;
        private readonly ISqliteEventlogStorage _sqliteEventlogStorage;
        private readonly List<IMessageQueue> _messageQueues;

        public string[] PlatformAllowedFileTypesOnDevice { get; } = new[] { "application/zip" };
        public string PlatformDocumentPath { get; } = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

        /// <summary>
        /// Maps each timestamped name pattern to the file name that a matching entry is restored
        /// to.
        /// </summary>
        private readonly Dictionary<string, string> _dbPatternsWithTimestampAndOriginalNames = new Dictionary<string, string>();

        public string[] AllowedFileExtensions { get; } = { ".zip" };

        public DbImportService(ILoggerService loggerService,
            INormalPrioMessageQueue normalPrioMessageQueue, IHighPrioMessageQueue highPrioMessageQueue,
            IAutoRefreshTokenService autoRefreshTokenService, ISqliteStorage sqliteStorage, ISqliteBlobStorage sqliteBlobStorage,
            ISqliteEventlogStorage sqliteEventlogStorage, IDatabaseNamesService databaseNamesService)
        {
            _loggerService = loggerService;
            _autoRefreshTokenService = autoRefreshTokenService;
            _sqliteStorage = sqliteStorage;
            _sqliteBlobStorage = sqliteBlobStorage;
            _sqliteEventlogStorage = sqliteEventlogStorage;
            _messageQueues = new List<IMessageQueue> { normalPrioMessageQueue, highPrioMessageQueue };
            
            _dbPatternsWithTimestampAndOriginalNames.Add(createPatternWithTimestampForDatabaseName(databaseNamesService.BlobStoreName), databaseNamesService.BlobStoreName);
            _dbPatternsWithTimestampAndOriginalNames.Add(createPatternWithTimestampForDatabaseName(databaseNamesService.DatabaseName), databaseNamesService.DatabaseName);
            // Dictionary.Add throws if two store names produce the same pattern, so the three
            // names must differ.
            _dbPatternsWithTimestampAndOriginalNames.Add(createPatternWithTimestampForDatabaseName(databaseNamesService.EventlogStoreName), databaseNamesService.EventlogStoreName);
        }
        
        /// <summary>
        /// Virtual so a platform can extract into another folder.
        /// </summary>
        public virtual string DocumentPath => PlatformDocumentPath;
        public virtual string[] AllowedFileTypesOnDevice => PlatformAllowedFileTypesOnDevice;

        public async Task ImportDbZipFileAsync(string sourceFilePath, Stream sourceFileStream)
        {
            var fileExtension = Path.GetExtension(sourceFilePath).ToLower();

            // A negative index means the extension is not in the allowed list; the comparison
            // ignores case because the extension was lowercased.
            if (AllowedFileExtensions.IndexOf(fileExtension) < 0)
            {
                throw new NotSupportedException($"'{fileExtension}' file type is not supported!");
            }

            _loggerService.Log(LogEventName.Miscellaneous, "Database import started");
            
            try
            {
                _autoRefreshTokenService.Stop();
                
                // Each queue is flushed before its loop is stopped, so queued items reach the
                // event log database before that database is closed.
                _messageQueues.ForEach(messagequeue => {
                    //flush everything to EL db
                     messagequeue.ForceFlush();
                     //then stop flushing
                     messagequeue.StopFlushLoop();
                });

                // The storages are disposed before extraction so that their files can be
                // overwritten.
                _sqliteStorage.Dispose();
                _sqliteBlobStorage.Dispose();
                _sqliteEventlogStorage.Dispose();

                if (fileExtension == ".zip")
                {
                    await unzipFileAsync(sourceFileStream, DocumentPath);
                }

                _loggerService.Log(LogEventName.Miscellaneous, "Database import finished");
            }
            catch (Exception e)
            {
                _loggerService.Error(e);
                throw;
            }
        }

        private async Task unzipFileAsync(Stream sourceFileStream, string unzipFolderPath)
        {
            using (var zipInStream = new ZipInputStream(sourceFileStream))
            {
                ZipEntry entry = zipInStream.GetNextEntry();
                // Extraction stops at the end of the archive or at the first entry that cannot be
                // decompressed, and any later entries are then ignored.
                while (entry != null && entry.CanDecompress)
                {
                    if (!Directory.Exists(unzipFolderPath))
                    {
                        Directory.CreateDirectory(unzipFolderPath);
                    }
                    
                    //create destination file path with original name
                    var originalFileName = _dbPatternsWithTimestampAndOriginalNames.SingleOrDefault(dbPatternAndOriginalName => 
                        Regex.IsMatch(entry.Name, dbPatternAndOriginalName.Key, RegexOptions.IgnoreCase)).Value;
                    
                    // The regex match ignores case and is not anchored, and SingleOrDefault throws
                    // if more than one pattern matches. An entry that matches no pattern yields a
                    // null Value and, like directory entries, is skipped. For a store named
                    // app.db, an entry named app followed by a timestamp and then .db is restored
                    // as app.db.
                    if (!string.IsNullOrEmpty(originalFileName) && entry.IsFile)
                    {
                        string destinationFilePath = Path.Combine(unzipFolderPath, originalFileName);
                        byte[] buffer = new byte[4096];
                        
                        // FileMode.Create replaces any existing database file with the same name.
                        using (FileStream fileStreamOut = new FileStream(destinationFilePath, FileMode.Create, FileAccess.Write))
                        {
                            int readBytes;

                            // The zip stream reads only the current entry's data and returns 0 at
                            // the entry's end, which ends this copy loop.
                            while ((readBytes = await zipInStream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                await fileStreamOut.WriteAsync(buffer, 0, readBytes);
                            }
                        }
                    }
                    
                    entry = zipInStream.GetNextEntry();
                }
            }
        }

        /// <summary>
        /// For "store.db", the pattern is "store", then the timestamp expression, then ".db"; a
        /// name without an extension gets no suffix.
        /// </summary>
        private string createPatternWithTimestampForDatabaseName(string databaseName)
        {
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(databaseName);
            var extension = Path.GetExtension(databaseName);
            var patern = fileNameWithoutExtension + TimestampRegex + extension;

            return patern;
        }
    }
}
