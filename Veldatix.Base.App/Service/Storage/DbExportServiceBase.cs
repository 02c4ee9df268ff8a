/*
 * Builds a zip backup of the SQLite databases selected in a DatabaseType flags value. Each
 * selected database is backed up to a file. Those files, plus a JSON metadata entry, go into a
 * timestamped archive under DocumentPath, and the backup files are then deleted. Callers get the
 * archive either as an open read stream or as a path returned by the overridable
 * MoveToPublicFolder step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.Shared.Model.Services;
using Newtonsoft.Json;
using Prism.Services;
using Xamarin.Essentials.Interfaces;

namespace Veldatix.Base.App.Service.Storage;

public abstract class DbExportServiceBase : IDbExportService {
    private readonly IAppConfigRepository _appConfigRepository;
    private readonly IDeviceService _deviceService;
    private readonly IPreferences _preferences;
    private readonly ISqliteBlobStorage _sqliteBlobStorage;
    private readonly ISqliteEventlogStorage _sqliteEventlogStorage;
    private readonly ISqliteStorage _sqliteStorage;
    private readonly IVersionService _versionService;

    protected DbExportServiceBase(ISqliteStorage sqliteStorage, ISqliteBlobStorage sqliteBlobStorage,
        ISqliteEventlogStorage sqliteEventlogStorage, IAppConfigRepository appConfigRepository,
        IDeviceService deviceService, IVersionService versionService, IPreferences preferences) {
        _sqliteStorage = sqliteStorage;
        _sqliteBlobStorage = sqliteBlobStorage;
        _sqliteEventlogStorage = sqliteEventlogStorage;
        _appConfigRepository = appConfigRepository;
        _deviceService = deviceService;
        _versionService = versionService;
        _preferences = preferences;
    }

    /// <summary>
    /// Directory that receives the archives. It is created, if needed, before each export.
    /// </summary>
    public abstract string DocumentPath { get; }

    /// <summary>
    /// The caller owns the returned stream and must dispose it. The archive file stays on disk.
    /// </summary>
    public FileStream CreateDbZipFile(DatabaseType databases) {
        var archiveFilePath = createZipArchive(databases);
        return File.OpenRead(archiveFilePath);
    }

    public string ExportDbToPublicFolder(DatabaseType databases) {
        var archiveFilePath = createZipArchive(databases);
        return MoveToPublicFolder(archiveFilePath);
    }

    /// <summary>
    /// By default the archive stays in place. Overrides may move it and return the new location.
    /// </summary>
    protected virtual string MoveToPublicFolder(string archiveFilePath) {
        return archiveFilePath;
    }

    /// <summary>
    /// Flags combine: Normal | EventLog adds two database entries beside metadata.txt. With no flag
    /// set, the archive holds only metadata.txt.
    /// </summary>
    private string createZipArchive(DatabaseType databases) {
        var filesToZip = new List<string>(4);
        filesToZip.AddIf(databases.HasFlag(DatabaseType.Normal), () => _sqliteStorage.BackupDatabase());
        filesToZip.AddIf(databases.HasFlag(DatabaseType.Blob), () => _sqliteBlobStorage.BackupDatabase());
        filesToZip.AddIf(databases.HasFlag(DatabaseType.EventLog), () => _sqliteEventlogStorage.BackupDatabase());

        var username = _appConfigRepository.Get().UserName;
        Directory.CreateDirectory(DocumentPath);
        // The name has one-second resolution. Create mode needs a new file, so a second export by
        // the same user in the same second throws.
        var archiveFilePath = Path.Combine(DocumentPath, $"DbBackup.SQLite.{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.{username}.zip");

        var metadataPlatform = _deviceService.RuntimePlatform.ToString();
        var metadataVersion = _versionService.Version;
        var additionalProperties = new Dictionary<string, object> { { "DeviceId", _preferences.GetDeviceId() } };
        // The metadata JSON holds Platform, Version and an AdditionalProperties object containing
        // DeviceId.
        var metadata = JsonConvert.SerializeObject(new { Platform = metadataPlatform, Version = metadataVersion, AdditionalProperties = additionalProperties });

        // The archive is disposed when the method returns. This completes the zip before callers
        // open or move it.
        using var archiveFile = ZipFile.Open(archiveFilePath, ZipArchiveMode.Create);
        var textEntry = archiveFile.CreateEntry("metadata.txt");
        writeIntoStream(textEntry, metadata);
        foreach (var file in filesToZip) {
            // Each entry uses only the file name, without the backup directory.
            archiveFile.CreateEntryFromFile(file, Path.GetFileName(file));
        }

        // Backups are deleted only after every entry is written. If zipping throws, they remain on
        // disk.
        foreach (var file in filesToZip) {
            File.Delete(file);
        }

        return archiveFilePath;
    }

    /// <summary>
    /// Copies the UTF-8 bytes of data into the entry. Disposing the entry stream completes the
    /// entry.
    /// </summary>
    private void writeIntoStream(ZipArchiveEntry textEntry, string data) {
        using var stream = textEntry.Open();
        using var writer = new MemoryStream(Encoding.UTF8.GetBytes(data));
        writer.CopyTo(stream);
    }
}
