/*
 * Supplies fixed file names for the main database, its blob store and its event log store.
 */
using Veldatix.Base.App.Interface.Storage;

namespace Veldatix.Torvalix.App.Service.Other
{
    public class DatabaseNamesService : IDatabaseNamesService
    {
        public string DatabaseName => "Torvalix.SQLite.db3";

        public string BlobStoreName => "Torvalix.SQLite.BlobStore.db3";

        public string EventlogStoreName => "Torvalix.SQLite.Eventlog.db3";
    }
}
