/*
 * Declares three read-only string names: the database, the blob store and the event log store.
 */
namespace Veldatix.Base.App.Interface.Storage
{
    public interface IDatabaseNamesService
    {
         string DatabaseName { get; }
         string BlobStoreName { get; }
         string EventlogStoreName { get; }

    }
}
