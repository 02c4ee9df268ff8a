/*
 * Declares a flush of document usages from a ProjectDataComposite, an orphan deletion by project
 * id and timestamp, and a post per Project.
 */
using System;
using Veldatix.Torvalix.App.Model.Models;

#pragma warning disable 108, 114

namespace Veldatix.Torvalix.App.Interface.Replicators
{
    public interface IDocumentUsageReplicator
    {
        void FlushDocumentUsages(
            Guid? projectIdRefresh,
            ProjectDataComposite projectDataComposite);

        /// <summary>
        /// Unlike the other replicators' DeleteOrphans, this one takes no linked-to entity set.
        /// </summary>
        void DeleteOrphans(
            Guid? projectIdRefresh,
            DateTime lastModifiedBefore);

        void Post(Project project);
    }
}
