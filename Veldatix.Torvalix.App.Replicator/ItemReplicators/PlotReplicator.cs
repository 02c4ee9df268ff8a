/*
 * Replaces a project's stored plots with the incoming ones, and replaces their comments unless a
 * stored comment has a status other than None. FlushPlots deletes every stored plot of the project
 * regardless of status, inserts the incoming plots, then flushes comments. DeleteOrphans
 * separately removes plot comments whose PlotId matches no entity in linkedToEntities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;
using Microsoft.AppCenter;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class PlotReplicator : IPlotReplicator
    {
        private readonly IPlotRepository _plotRepository;
        private readonly IPlotCommentRepository _plotCommentRepository;
        private readonly ILoggerService _loggerService;

        public PlotReplicator(IPlotRepository plotRepository, IPlotCommentRepository plotCommentRepository, ILoggerService loggerService)
        {
            _plotRepository = plotRepository;
            _plotCommentRepository = plotCommentRepository;
            _loggerService = loggerService;
        }

        public void FlushPlots(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            _loggerService.Log(new LogEvent(LogEventName.Quantity, 
                new AdditionalInformation()
                    .AddMeasurement("quantity", projectDataComposite.Plots.Count)
                    .AddMessage("flushPlots"), 
                LogLevel.Verbose));

            var originalPlots = _plotRepository.FindSet(x => x.ProjectId == projectIdRefresh).ToList();
            // Unlike issues, plots are deleted whatever their ModificationStatus, so nothing
            // stored survives a flush.
            _plotRepository.DeleteSet(originalPlots);

            _plotRepository.InsertSet(projectDataComposite.Plots);

            // This must follow the insert. flushComments reads plot ids afterwards, so it looks up
            // comments by the incoming plots' ids, not by those of the plots just deleted.
            flushComments(projectIdRefresh, projectDataComposite);
        }

        public void DeleteOrphans(HashSet<ProjectEntity> linkedToEntities)
        {
            // With an empty linkedToEntities, All is true for every comment, so all plot comments
            // are deleted.
            var plotComments = _plotCommentRepository.FindAll().Where(x => linkedToEntities.All(e => e.EntityId != x.PlotId)).ToList();
            _plotCommentRepository.DeleteSet(plotComments);
        }

        private void flushComments(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            var plotIds = _plotRepository.FindSet(x => x.ProjectId == projectIdRefresh).Select(x => x.SystemId)
                .ToHashSet_();
            var originalComments = _plotCommentRepository.FindSetByField<PlotComment, Guid?>("PlotId", plotIds);
            // One stored comment with a status other than None skips both the delete and the
            // insert, leaving stored comments untouched and discarding incoming ones.
            if (originalComments.All(x => x.ModificationStatus == ModificationStatus.None))
            {
                _plotCommentRepository.DeleteSet(originalComments);
                // PlotComments may be null; then the stored comments are still deleted, but
                // nothing replaces them.
                if (projectDataComposite.PlotComments != null)
                {
                    _plotCommentRepository.InsertSet(projectDataComposite.PlotComments);
                }
            }
        }
    }
}
