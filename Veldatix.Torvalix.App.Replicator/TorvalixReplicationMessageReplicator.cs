/*
 * Adapts the base replication-message replicator to this app by supplying its app name and
 * replication model version. All other behavior comes from the base class.
 */
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Service.FeatureToggles;
using Veldatix.Base.Shared.Model;
using Veldatix.Base.App.Replicator;
using Veldatix.Torvalix.App.Interface.Replicators;

namespace Veldatix.Torvalix.App.Replicator
{
    public class TorvalixReplicationMessageReplicator : ReplicationMessageReplicatorBase, ITorvalixReplicationMessageReplicator
    {
        public TorvalixReplicationMessageReplicator(IReplicationMessageCommunicator replicationMessageCommunicator, ILogin login, IBaseFeatureController baseFeatureController) : base(replicationMessageCommunicator, login, baseFeatureController)
        {
        }
        
        /// <summary>
        /// The fixed app identifier that the base class uses.
        /// </summary>
        protected override string App => "TORVALIX";

        /// <summary>
        /// Read from the shared Torvalix data model on every access, so changing that value changes
        /// the version reported here.
        /// </summary>
        protected override int ReplicationModelVersion => Shared.ReplicationObject.TorvalixReplicationDataModel.ReplicationModelVersion;
    }
}
