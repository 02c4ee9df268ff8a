/*
 * Binds the shared replication-message pipeline to the base app: it passes its dependencies
 * straight to ReplicationMessageReplicatorBase and supplies the two values that base stamps on
 * every outgoing message, the app tag "BASE" and the data model's replication version.
 */
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Service.FeatureToggles;
using Veldatix.Base.Shared.ReplicationObject;

namespace Veldatix.Base.App.Replicator
{
    public class BaseAppReplicationMessageReplicator : ReplicationMessageReplicatorBase, IBaseAppReplicationMessageReplicator
    {
        public BaseAppReplicationMessageReplicator(
            IReplicationMessageCommunicator replicationMessageCommunicator,
            ILogin login,
            IBaseFeatureController baseFeatureController) : base(replicationMessageCommunicator, login, baseFeatureController)
        {
        }

        protected override int ReplicationModelVersion => BaseAppReplicationDataModel.ReplicationModelVersion;
        protected override string App => "BASE";
    }
}
