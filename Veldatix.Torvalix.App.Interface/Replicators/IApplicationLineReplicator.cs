/*
 * Declares writing application lines and extra receipts from an ApplicationDataComposite. Lines
 * can be written for a nullable project id or for a single application, and extra receipts per
 * application id.
 */
using System;
using System.Collections.Generic;
using Veldatix.Torvalix.App.Model.Models;

#pragma warning disable 108, 114

namespace Veldatix.Torvalix.App.Interface.Replicators
{
    public interface IApplicationLineReplicator
    {
        void FlushApplicationLines(
            Guid? projectIdRefresh,
            ApplicationDataComposite applicationDataComposite);

        void FlushApplicationLinesForSingleApplication(
            ApplicationDataComposite applicationDataComposite);

        void FlushExtraReceipts(
            Guid? applicationId,
            ApplicationDataComposite applicationDataComposite);

        /// <summary>
        /// DeleteOrphans takes a project id, a lastModifiedBefore timestamp and the linked-to
        /// entity set; most other line replicators declare the same signature.
        /// </summary>
        void DeleteOrphans(
            Guid? projectIdRefresh,
            DateTime lastModifiedBefore,
            HashSet<ProjectEntity> linkedToEntities);
    }
}
