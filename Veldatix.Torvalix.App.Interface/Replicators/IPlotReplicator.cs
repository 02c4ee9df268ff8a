/*
 * Declares a flush of plots from a ProjectDataComposite and an orphan deletion that takes only the
 * linked-to entity set, with no project id and no timestamp.
 */
using System;
using System.Collections.Generic;
using Veldatix.Torvalix.App.Model.Models;

#pragma warning disable 108, 114

namespace Veldatix.Torvalix.App.Interface.Replicators
{
    public interface IPlotReplicator
    {
        void FlushPlots(
            Guid? projectIdRefresh,
            ProjectDataComposite pullDataComposite);

        void DeleteOrphans(
            HashSet<ProjectEntity> linkedToEntities);
    }
}
