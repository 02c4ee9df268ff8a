/*
 * Replaces a project's stored checklist copies, their lines, links, line dependencies and line
 * comments with freshly supplied data, and removes checklist copies that have become orphaned.
 * FlushChecklistCopies records the project's existing copy and line ids first. It then deletes
 * stored rows whose ModificationStatus is None, drops incoming items that clash with rows still
 * marked as modified, inserts the rest, and rebuilds dependencies and comments against the
 * recorded line ids. DeleteOrphans removes old copies that no project links to and shrinks the
 * caller's linkedToEntities set to match. It then deletes every link, dependency and comment whose
 * target id is no longer in that set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;
using Microsoft.AppCenter;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    /// <summary>
    /// All work goes through the repositories and helpers passed to the constructor; the class
    /// keeps no other state between calls.
    /// </summary>
    public class ChecklistCopyReplicator : IChecklistCopyReplicator
    {
        private readonly IChecklistCopyRepository _checklistCopyRepository;
        private readonly IChecklistCopyLineRepository _checklistCopyLineRepository;
        private readonly IChecklistCopyLineDependencyRepository _checklistCopyLineDependencyRepository;
        private readonly IChecklistCopyLineCommentRepository _checklistCopyLineCommentRepository;
        private readonly IChecklistCopyLinkRepository _checklistCopyLinkRepository;
        private readonly ILinkHelper _linkHelper;
        private readonly ILoggerService _loggerService;

        public ChecklistCopyReplicator(IChecklistCopyRepository checklistCopyRepository, IChecklistCopyLineRepository checklistCopyLineRepository,
            IChecklistCopyLineDependencyRepository checklistCopyLineDependencyRepository, IChecklistCopyLineCommentRepository checklistCopyLineCommentRepository,
            IChecklistCopyLinkRepository checklistCopyLinkRepository, ILinkHelper linkHelper, ILoggerService loggerService)
        {
            _checklistCopyRepository = checklistCopyRepository;
            _checklistCopyLineRepository = checklistCopyLineRepository;
            _checklistCopyLineDependencyRepository = checklistCopyLineDependencyRepository;
            _checklistCopyLineCommentRepository = checklistCopyLineCommentRepository;
            _checklistCopyLinkRepository = checklistCopyLinkRepository;
            _linkHelper = linkHelper;
            _loggerService = loggerService;
        }

        public void FlushChecklistCopies(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            // Logs the size of the incoming copy list at verbose level before anything in the
            // store changes.
            _loggerService.Log(new LogEvent(LogEventName.Quantity, new AdditionalInformation().AddMeasurement("quantity", projectDataComposite.ChecklistCopies.Count).AddMessage("flushChecklistCopies"), LogLevel.Verbose));

            // Both id sets are taken before deleteModifiedNone runs. Unmodified lines are gone
            // after that call, so the dependency and comment steps could no longer find them
            // through a fresh query.
            var checklistCopyIds = _checklistCopyRepository.FindSet(x => x.ProjectId == projectIdRefresh).Select(x => x.SystemId).ToHashSet_();
            // Holds lines of both modified and unmodified status, so later steps clear
            // dependencies and comments under every line of the project's copies.
            var checklistCopyLineIds = _checklistCopyLineRepository.FindSetByField<ChecklistCopyLine, Guid?>("ChecklistCopyId", checklistCopyIds).Select(x => x.SystemId).ToHashSet_();

            // Removes only rows with ModificationStatus None; rows marked as modified are kept for
            // the next step.
            deleteModifiedNone(projectIdRefresh, checklistCopyIds);

            // Must run before the inserts, so that incoming items sharing a SystemId with a kept
            // modified row are not inserted beside it.
            removeDuplicates(projectIdRefresh, projectDataComposite);

            _checklistCopyRepository.InsertSet(projectDataComposite.ChecklistCopies);
            _checklistCopyLineRepository.InsertSet(projectDataComposite.ChecklistCopyLines);
            _checklistCopyLinkRepository.InsertSet(projectDataComposite.ChecklistCopyLinks);

            // Passes the line ids recorded before the deletions, not the lines that exist now.
            flushChecklistCopyLineDependencies(projectDataComposite, checklistCopyLineIds);
            flushComments(projectDataComposite, checklistCopyLineIds);
        }

        /// <summary>
        /// Mutates linkedToEntities: ids of the copies and lines deleted here are removed from it
        /// before it is used to find orphaned links, dependencies and comments.
        /// </summary>
        public void DeleteOrphans(Guid? projectIdRefresh, DateTime lastModifiedBefore, HashSet<ProjectEntity> linkedToEntities)
        {
            var orphanedChecklistCopies = new List<ChecklistCopy>();
            var orphanedChecklistCopyLinks = new List<ChecklistCopyLink>();
            var orphanedChecklistCopyLines = new List<ChecklistCopyLine>();
            
            foreach (var checklistCopy in _checklistCopyRepository.FindSet(x => x.ProjectId == projectIdRefresh && x.LastModified < lastModifiedBefore).ToList()) {
                // A null or empty result means no project links to this copy, so the copy and its
                // links and lines are marked for deletion.
                if (_linkHelper.TryGetProjectIdLinkedToChecklistCopy(checklistCopy.SystemId).IsNullOrEmpty()) {
                    orphanedChecklistCopies.Add(checklistCopy);
                    orphanedChecklistCopyLinks.AddRange(_checklistCopyLinkRepository.FindSet(x => x.ChecklistCopyId == checklistCopy.SystemId));
                    orphanedChecklistCopyLines.AddRange(_checklistCopyLineRepository.FindSet(x => x.ChecklistCopyId == checklistCopy.SystemId));
                }
            }

            // Taking these ids out of the set makes the later all-table scans treat anything
            // pointing at the deleted copies or lines as orphaned.
            foreach (var checklistCopy in orphanedChecklistCopies) {
                linkedToEntities.RemoveWhere(e => e.EntityId == checklistCopy.SystemId);
            }

            foreach (var checklistCopyLine in orphanedChecklistCopyLines) {
                linkedToEntities.RemoveWhere(e => e.EntityId == checklistCopyLine.SystemId);
            }

            _checklistCopyRepository.DeleteSet(orphanedChecklistCopies);
            _checklistCopyLinkRepository.DeleteSet(orphanedChecklistCopyLinks);
            _checklistCopyLineRepository.DeleteSet(orphanedChecklistCopyLines);

            // delete all extraneous links directly from database
            orphanedChecklistCopyLinks = _checklistCopyLinkRepository.FindAll().Where(x => linkedToEntities.All(e => e.EntityId != x.LinkedToId)).ToList();
            // Scans links from every project, not just projectIdRefresh. A link survives only if
            // its LinkedToId matches some EntityId in the set; with an empty set, All is true for
            // every link, so every link is deleted.
            _checklistCopyLinkRepository.DeleteSet(orphanedChecklistCopyLinks);

            // Dependencies and comments are matched on ChecklistCopyLineId, so each line must
            // appear in linkedToEntities by its own SystemId to keep them.
            var orphanedChecklistCopyLineDependencies = _checklistCopyLineDependencyRepository.FindAll().Where(x => linkedToEntities.All(e => e.EntityId != x.ChecklistCopyLineId)).ToList();
            _checklistCopyLineDependencyRepository.DeleteSet(orphanedChecklistCopyLineDependencies);

            var orphanedChecklistCopyLineComments = _checklistCopyLineCommentRepository.FindAll().Where(x => linkedToEntities.All(e => e.EntityId != x.ChecklistCopyLineId)).ToList();
            _checklistCopyLineCommentRepository.DeleteSet(orphanedChecklistCopyLineComments);
        }

        /// <summary>
        /// Lines and links are chosen by the copy ids recorded earlier, and copies by project and
        /// status. An unmodified line is therefore deleted even when its parent copy is modified.
        /// Children are deleted before their copies.
        /// </summary>
        private void deleteModifiedNone(Guid? projectIdRefresh, HashSet<Guid?> checklistCopyIds)
        {
            var orphanChecklistCopyLines = _checklistCopyLineRepository.FindSetByField<ChecklistCopyLine, Guid?>("ChecklistCopyId", checklistCopyIds)
                .Where(x => x.ModificationStatus == ModificationStatus.None);
            _checklistCopyLineRepository.DeleteSet(orphanChecklistCopyLines);

            var orphanChecklistCopyLinks = _checklistCopyLinkRepository.FindSetByField<ChecklistCopyLink, Guid?>("ChecklistCopyId", checklistCopyIds)
                .Where(x => x.ModificationStatus == ModificationStatus.None);
            _checklistCopyLinkRepository.DeleteSet(orphanChecklistCopyLinks);

            var orphanChecklistCopies = _checklistCopyRepository.FindSet(x => x.ProjectId == projectIdRefresh && x.ModificationStatus == ModificationStatus.None).ToList();
            _checklistCopyRepository.DeleteSet(orphanChecklistCopies);
        }

        /// <summary>
        /// Only copies are filtered by project; modified lines and links are looked up across all
        /// projects. Each stored match removes just the first incoming item with that SystemId, so
        /// a second incoming item with the same id would still be inserted.
        /// </summary>
        private void removeDuplicates(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            foreach (var modifiedChecklistCopy in _checklistCopyRepository.FindSet(x => x.ProjectId == projectIdRefresh && x.ModificationStatus != ModificationStatus.None).ToList()) {
                var elementToRemove = projectDataComposite.ChecklistCopies.FirstOrDefault(x => x.SystemId == modifiedChecklistCopy.SystemId);
                if (elementToRemove != null) {
                    projectDataComposite.ChecklistCopies.Remove(elementToRemove);
                }
            }

            foreach (var modifiedChecklistCopyLine in _checklistCopyLineRepository.FindSet(x => x.ModificationStatus != ModificationStatus.None).ToList()) {
                var elementToRemove = projectDataComposite.ChecklistCopyLines.FirstOrDefault(x => x.SystemId == modifiedChecklistCopyLine.SystemId);
                if (elementToRemove != null) {
                    projectDataComposite.ChecklistCopyLines.Remove(elementToRemove);
                }
            }
            
            foreach (var modifiedChecklistCopyLink in _checklistCopyLinkRepository.FindSet(x => x.ModificationStatus != ModificationStatus.None).ToList()) {
                var elementToRemove = projectDataComposite.ChecklistCopyLinks.FirstOrDefault(x => x.SystemId == modifiedChecklistCopyLink.SystemId);
                if (elementToRemove != null) {
                    projectDataComposite.ChecklistCopyLinks.Remove(elementToRemove);
                }
            }
        }

        /// <summary>
        /// Clears every dependency under the recorded lines, then inserts the incoming set. A null
        /// incoming list leaves the lines with no dependencies at all.
        /// </summary>
        private void flushChecklistCopyLineDependencies(ProjectDataComposite projectDataComposite, HashSet<Guid?> checklistCopyLineIds)
        {
            var checklistCopyLineDependenciesToDelete = _checklistCopyLineDependencyRepository.FindSetByField<ChecklistCopyLineDependency, Guid?>("ChecklistCopyLineId", checklistCopyLineIds);
            _checklistCopyLineDependencyRepository.DeleteSet(checklistCopyLineDependenciesToDelete);
            if (projectDataComposite.ChecklistCopyLineDependencies != null) {
                // The incoming dependencies are inserted only after the old ones are gone, so
                // nothing is left over from earlier data.
                _checklistCopyLineDependencyRepository.InsertSet(projectDataComposite.ChecklistCopyLineDependencies);
            }
        }

        private void flushComments(ProjectDataComposite projectDataComposite, HashSet<Guid?> checklistCopyLineIds)
        {
            // The comment check further down treats this set as a single unit.
            var checklistCopyLineCommentsToDelete = _checklistCopyLineCommentRepository.FindSetByField<ChecklistCopyLineComment, Guid?>("ChecklistCopyLineId", checklistCopyLineIds);

            // never delete comments that we don't own
            if (checklistCopyLineCommentsToDelete.All(x => x.ModificationStatus == ModificationStatus.None)) {
                // All-or-nothing: if even one comment under these lines is modified, nothing is
                // deleted and no incoming comments are inserted. When there are no stored
                // comments, All is true, so the incoming comments are inserted.
                _checklistCopyLineCommentRepository.DeleteSet(checklistCopyLineCommentsToDelete);
                _checklistCopyLineCommentRepository.InsertSet(projectDataComposite.ChecklistCopyLineComments);
            }
        }
    }
}
