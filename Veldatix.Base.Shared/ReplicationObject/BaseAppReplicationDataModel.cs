/*
 * Exposes a replication model version number, fixed at 1.
 */
namespace Veldatix.Base.Shared.ReplicationObject
{
    public static class BaseAppReplicationDataModel
    {
        public static int ReplicationModelVersion => 1;
    }
}
