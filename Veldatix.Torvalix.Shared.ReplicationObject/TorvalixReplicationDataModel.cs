/*
 * Exposes the replication model version, a constant 1 returned on every read.
 */
using System;

namespace Veldatix.Torvalix.Shared.ReplicationObject;
public static class TorvalixReplicationDataModel
{
    public static Int32 ReplicationModelVersion => 1;

}
