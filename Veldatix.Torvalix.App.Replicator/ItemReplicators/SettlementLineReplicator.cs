/*
 * Synchronises a project's settlement lines and their comments with incoming project data while
 * keeping lines changed locally. FlushSettlementLines deletes only stored lines whose
 * ModificationStatus is None, and drops incoming lines that share a SystemId with a modified
 * stored line. It then inserts the rest and refreshes comments. DeleteOrphans is a separate pass:
 * it removes older lines not tied to a set of linked entities, narrows that set as it goes, and
 * then deletes comments whose base line is no longer in it.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;
using Microsoft.AppCenter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class SettlementLineReplicator : ISettlementLineReplicator
    {
        private readonly ISettlementLineRepository _settlementLineRepository;
        private readonly ISettlementLineCommentRepository _settlementLineCommentRepository;
        private readonly ILoggerService _loggerService;

        public SettlementLineReplicator(ISettlementLineRepository settlementLineRepository, ISettlementLineCommentRepository settlementLineCommentRepository, ILoggerService loggerService)
        {
            _settlementLineRepository = settlementLineRepository;
            _settlementLineCommentRepository = settlementLineCommentRepository;
            _loggerService = loggerService;
        }

        public void FlushSettlementLines(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            if (projectDataComposite.SettlementLines == null)
                return;

            _loggerService.Log(new LogEvent(LogEventName.Quantity, new AdditionalInformation()
                .AddMeasurement("quantity", projectDataComposite.SettlementLines.Count)
                .AddMessage("flushSettlementLines"), LogLevel.Verbose));

            // Must run before removeDuplicates: after this step only modified lines remain stored
            // for the project, and those are the ones the next step protects.
            deleteModifiedNone(projectIdRefresh);

            removeDuplicates(projectIdRefresh, projectDataComposite);

            _settlementLineRepository.InsertSet(projectDataComposite.SettlementLines);

            // Runs after the insert, so the base line ids it collects include the newly inserted
            // lines as well as the kept modified ones.
            flushComments(projectIdRefresh, projectDataComposite);
        }

        private void flushComments(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            var baseLineIds = _settlementLineRepository.FindSet(x => x.ProjectId == projectIdRefresh)
                .Select(x => x.SystemId).ToHashSet_();

            var oldComments = _settlementLineCommentRepository.FindSetByField<SettlementLineComment, Guid?>("BaseLineId", baseLineIds);
            // Comments are replaced all or nothing. If even one stored comment is modified, none
            // are deleted and no incoming comments are inserted. With no stored comments, All is
            // true and the incoming set is simply inserted.
            if (oldComments.All(x => x.ModificationStatus == ModificationStatus.None))
            {
                _settlementLineCommentRepository.DeleteSet(oldComments);
                _settlementLineCommentRepository.InsertSet(projectDataComposite.SettlementLineComments);
            }
        }

        private void removeDuplicates(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            var modifiedSettlementLines = _settlementLineRepository.FindSet(x => x.ProjectId == projectIdRefresh
                && x.ModificationStatus != ModificationStatus.None).ToList();

            foreach (var modifiedSettlementLine in modifiedSettlementLines)
            {
                // Example: a stored line X with a status other than None survived
                // deleteModifiedNone. An incoming line X is removed here, so the local version
                // stays and the insert adds no second X.
                var existingLine = projectDataComposite.SettlementLines.FirstOrDefault(x => x.SystemId == modifiedSettlementLine.SystemId);
                if (existingLine != null)
                {
                    //Prevent possible duplicates
                    projectDataComposite.SettlementLines.Remove(existingLine);
                }
            }
        }

        private void deleteModifiedNone(Guid? projectIdRefresh)
        {
            var existingSettlementLines = _settlementLineRepository.FindSet(x => x.ProjectId == projectIdRefresh
                && x.ModificationStatus == ModificationStatus.None).ToList();
            _settlementLineRepository.DeleteSet(existingSettlementLines);
        }

        public void DeleteOrphans(Guid? projectIdRefresh, DateTime lastModifiedBefore, HashSet<ProjectEntity> linkedToEntities)
        {
            //Delete Settlement Lines that are not linked to a linkedToEntity
            var orphanLines = _settlementLineRepository.FindSet(x => x.ProjectId == projectIdRefresh && x.LastModified < lastModifiedBefore).ToList()
                .Where(x => linkedToEntities.All(e => e.EntityId != x.PlotId)).ToList();
            foreach (var settlementLine in orphanLines)
            {
                // This mutates the caller's set and widens the comment deletion below. With
                // entities {A, B} and an orphan line whose BaseLineId is B, B is removed, and
                // comments on B become orphans too.
                linkedToEntities.RemoveWhere(e => e.EntityId == settlementLine.BaseLineId);
            }

            _settlementLineRepository.DeleteSet(orphanLines);

            //Delete Comments that are not linked to a linkedToEntity
            var orphanSettlementLineComments = _settlementLineCommentRepository.FindAll()
                .Where(x => linkedToEntities.All(e => e.EntityId != x.BaseLineId)).ToList();

            _settlementLineCommentRepository.DeleteSet(orphanSettlementLineComments);
        }
    }
}
