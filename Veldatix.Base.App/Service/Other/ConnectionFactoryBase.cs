/*
 * Builds SQLite connections for three separate database files, one subclass per store, each taking
 * its file name from the database names service. The base class resolves the folder once per
 * instance: LocalApplicationData on UWP and MyDocuments elsewhere. It combines that folder with
 * the subclass's FileName. Each GetNewConnection opens a new connection that is not kept here, so
 * the caller owns and disposes it, with a 30-second busy timeout and write-ahead logging.
 */
using System;
using System.IO;
using Veldatix.Base.App.Interface.Storage;
using Prism.Services;
using SQLite;

namespace Veldatix.Base.App.Service.Other
{
    public abstract class ConnectionFactoryBase : IConnectionFactory
    {
        protected readonly string MainStoreFileName;
        protected readonly string BlobFileName;
        protected readonly string EventlogStoreFileName;

        protected ConnectionFactoryBase(IDatabaseNamesService databaseNamesService, IDeviceService deviceService)
        {
            // The platform is compared as the exact string "UWP"; any other value uses
            // MyDocuments.
            var specialFolder = deviceService.DeviceRuntimePlatform == "UWP"
                ? Environment.SpecialFolder.LocalApplicationData
                : Environment.SpecialFolder.MyDocuments;
            PersonalFolder = Environment.GetFolderPath(specialFolder);
            MainStoreFileName = databaseNamesService.DatabaseName;
            BlobFileName = databaseNamesService.BlobStoreName;
            EventlogStoreFileName = databaseNamesService.EventlogStoreName;
        }

        /// <summary>
        /// Computed on each call, so the abstract FileName, which subclasses read from fields the
        /// base constructor sets, is only used after construction.
        /// </summary>
        private string databaseFileName => Path.Combine(PersonalFolder, FileName);

        protected abstract string FileName { get; }

        protected string PersonalFolder { get; }

        public SQLiteConnection GetNewConnection()
        {
            var sqLiteConnection = new SQLiteConnection(databaseFileName);
            // When another connection holds a lock, operations retry for up to 30 seconds before
            // failing as busy instead of failing at once.
            sqLiteConnection.BusyTimeout = TimeSpan.FromSeconds(30);
            // Write-ahead logging lets readers proceed while one connection writes, which matters
            // because every caller gets its own connection.
            sqLiteConnection.EnableWriteAheadLogging();
            return sqLiteConnection;
        }
    }

    public class MainStoreConnectionFactory : ConnectionFactoryBase, IMainStoreConnectionFactory
    {
        public MainStoreConnectionFactory(IDatabaseNamesService databaseNamesService, IDeviceService deviceService) : base(databaseNamesService, deviceService)
        {
        }

        protected override string FileName => MainStoreFileName;
    }

    public class BlobStoreConnectionFactory : ConnectionFactoryBase, IBlobStoreConnectionFactory
    {
        public BlobStoreConnectionFactory(IDatabaseNamesService databaseNamesService, IDeviceService deviceService) : base(databaseNamesService, deviceService)
        {
        }

        protected override string FileName => BlobFileName;
    }

    public class EventlogStoreConnectionFactory : ConnectionFactoryBase, IEventlogStoreConnectionFactory
    {
        public EventlogStoreConnectionFactory(IDatabaseNamesService databaseNamesService, IDeviceService deviceService) : base(databaseNamesService, deviceService)
        {
        }

        protected override string FileName => EventlogStoreFileName;
    }
}
