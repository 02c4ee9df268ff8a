using Prism.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.Sqlite;
using Veldatix.Torvalix.App.Droid.Services;

namespace Veldatix.Torvalix.App.Tests
{
    /// <summary>The app's SQLite storage of a data model, in a new data folder set up as the device sets it up.</summary>
    internal static class TestStorage
    {
        /// <summary>
        /// Fixed file names; each storage still lands in its own new temporary folder.
        /// </summary>
        private class DatabaseNames : IDatabaseNamesService
        {
            public string DatabaseName => "test.db";
            public string BlobStoreName => "blob.db";
            public string EventlogStoreName => "eventlog.db";
        }

        /// <summary>
        /// The rules tests register this same instance in their container, so it matches the names
        /// the storage was built with.
        /// </summary>
        public static IDatabaseNamesService Names { get; } = new DatabaseNames();

        public static SqliteStorage Create(IAppModel appModel)
        {
            // Built only for what its constructor sets up for the new folder; the instance itself
            // is not kept.
            _ = new PlatformInitializer(Directory.CreateTempSubdirectory().FullName);
            return new SqliteStorage(new MainStoreConnectionFactory(Names, new DeviceService()), appModel);
        }
    }
}
