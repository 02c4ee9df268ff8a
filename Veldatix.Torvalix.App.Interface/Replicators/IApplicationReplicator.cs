/*
 * Extends the base IDataPuller with application operations: an asynchronous pull per Project, a
 * flush of one application's composite, posting by nullable id, adding an ExtraReceipt, and orphan
 * deletion using a timestamp and the linked-to entity set.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;

#pragma warning disable 108, 114

namespace Veldatix.Torvalix.App.Interface.Replicators
{
    public interface IApplicationReplicator : IDataPuller
    {
        Task PullAsync(
            Project project
        );

        void FlushSingleApplication(
            ApplicationDataComposite applicationDataComposite);

        void Post(Guid? applicationId);
        void AddExtraReceipt(ExtraReceipt extraReceipt);

        void DeleteOrphans(
            Guid? projectIdRefresh,
            DateTime lastModifiedBefore,
            HashSet<ProjectEntity> linkedToEntities);
    }
}
