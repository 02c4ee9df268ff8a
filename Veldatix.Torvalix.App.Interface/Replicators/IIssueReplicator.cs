/*
 * Declares a flush of issues from a ProjectDataComposite and an orphan deletion that takes a
 * lastModifiedBefore timestamp and the linked-to entity set; both take a nullable project id.
 */
using System;
using System.Collections.Generic;
using Veldatix.Torvalix.App.Model.Models;

#pragma warning disable 108, 114

namespace Veldatix.Torvalix.App.Interface.Replicators
{
    public interface IIssueReplicator
    {
        void FlushIssues(
            Guid? projectIdRefresh,
            ProjectDataComposite projectDataComposite);

        void DeleteOrphans(
            Guid? projectIdRefresh,
            DateTime lastModifiedBefore,
            HashSet<ProjectEntity> linkedToEntities);

    }
}
