/*
 * Declares a flush of signatures from a ProjectDataComposite that takes no project id, and an
 * orphan deletion given a ProjectEntity set.
 */
using System.Collections.Generic;
using Veldatix.Torvalix.App.Model.Models;

#pragma warning disable 108, 114

namespace Veldatix.Torvalix.App.Interface.Replicators
{
    public interface ISignatureReplicator
    {
        void FlushSignatures(
            ProjectDataComposite projectDataComposite);

        void DeleteOrphans(
            HashSet<ProjectEntity> entityIdsOfLinkedToTypes);
    }
}
