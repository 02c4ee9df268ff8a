/*
 * Refreshes a project's stored extension lines and their comments from downloaded data while
 * keeping stored rows that carry local modifications. It also removes lines and comments that are
 * left without a link. FlushExtensionLines deletes unmodified stored lines and drops downloaded
 * lines that share a SystemId with a modified one. It then inserts the remaining lines and
 * replaces comments only when no matching stored comment is modified. DeleteOrphans shrinks a
 * caller-owned set of linked entities as it deletes lines, and its comment cleanup checks against
 * that shrunken set.
 */
namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    using Veldatix.Base.App.Interface.Services;
    using Veldatix.Base.App.Interface.Services.Logging;
    using Veldatix.Base.App.Model.Enums;
    using Veldatix.Base.Shared.Model.Enums;
    using Veldatix.Base.Shared.Model.Services;
    using Veldatix.Torvalix.App.Interface.Replicators;
    using Veldatix.Torvalix.App.Interface.Repositories;
    using Veldatix.Torvalix.App.Model.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ExtensionLineReplicator : IExtensionLineReplicator
    {
        private readonly IExtensionLineRepository _extensionLineRepository;
        private readonly IExtensionLineCommentRepository _extensionLineCommentRepository;
        private readonly ILoggerService _loggerService;

        public ExtensionLineReplicator(
            IExtensionLineRepository extensionLineRepository,
            IExtensionLineCommentRepository extensionLineCommentRepository,
            ILoggerService loggerService)
        {
            _extensionLineRepository = extensionLineRepository;
            _extensionLineCommentRepository = extensionLineCommentRepository;
            _loggerService = loggerService;
        }

        public void FlushExtensionLines(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            GeneratedProjectDataComposite generatedProjectDataComposite = projectDataComposite;

            // A null download list returns before anything is logged or deleted, so stored lines
            // and comments stay as they are.
            if (generatedProjectDataComposite.ExtensionLines == null)
            {
                return;
            }

            _loggerService.Log(
                new LogEvent(
                    logEventName: LogEventName.Quantity,
                    additionalInformation: new AdditionalInformation()
                        .AddMeasurement("quantity", generatedProjectDataComposite.ExtensionLines.Count)
                        .AddMessage("flushExtensionLines")));

            // The order matters: unmodified rows are deleted first, then downloaded copies of
            // modified rows are dropped before the insert, so modified rows stay in place.
            // Comments run last because they look up the lines stored after the insert.
            deleteModifiedNone(projectIdRefresh);
            removeDuplicates(projectIdRefresh, projectDataComposite);
            _extensionLineRepository.InsertSet(generatedProjectDataComposite.ExtensionLines);
            flushComments(projectIdRefresh, generatedProjectDataComposite);
        }

        public void DeleteOrphans(Guid? projectIdRefresh, DateTime lastModifiedBefore, HashSet<ProjectEntity> linkedToEntities)
        {
            // A line last modified before the cutoff is an orphan when no linked entity's EntityId
            // equals its PlotId; ToList loads the project's rows first so the All check runs in
            // memory.
            List<ExtensionLine> orphanedModifiedExtensionLines = _extensionLineRepository.FindSet(x => x.ProjectId == projectIdRefresh && x.LastModified < lastModifiedBefore)
                .ToList()
                .Where(x => linkedToEntities
                    .All(e => e.EntityId != x.PlotId))
                .ToList();

            // Each orphan removes entities whose EntityId equals its OptionId from the caller's
            // set, so comments on that OptionId fail the next check. Example: linked {A, B} and an
            // orphan with PlotId C and OptionId B leave {A}, so comments on B are deleted and
            // comments on A are kept.
            foreach (ExtensionLine extensionLine in orphanedModifiedExtensionLines)
            {
                linkedToEntities.RemoveWhere(e => e.EntityId == extensionLine.OptionId);
            }

            _extensionLineRepository.DeleteSet(orphanedModifiedExtensionLines);

            // Comments are read with FindAll across all stored rows and kept only while their
            // OptionId is still an EntityId in the pruned set.
            List<ExtensionLineComment> orphanedExtensionLineComments = _extensionLineCommentRepository.FindAll()
                .Where(x => linkedToEntities
                    .All(e => e.EntityId != x.OptionId))
                .ToList();
            _extensionLineCommentRepository.DeleteSet(orphanedExtensionLineComments);
        }

        /// <summary>
        /// Extension lines without local modifications will be deleted, because they are replaced by the downloaded ones.
        /// </summary>
        private void deleteModifiedNone(Guid? projectIdRefresh)
        {
            List<ExtensionLine> existingCreatedExtensionLines = _extensionLineRepository.FindSet(x =>
                    x.ProjectId == projectIdRefresh && x.ModificationStatus == ModificationStatus.None)
                .ToList();

            _extensionLineRepository.DeleteSet(existingCreatedExtensionLines);
        }

        /// <summary>
        /// Duplicates comming from the server will be removed.
        /// </summary>
        private void removeDuplicates(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            GeneratedProjectDataComposite generatedProjectDataComposite = projectDataComposite;

            // Each modified stored line removes at most one downloaded line with its SystemId.
            // Example: stored modified S1 and downloaded S1 and S2 mean only S2 is inserted.
            List<ExtensionLine> modifiedExtensionLines = _extensionLineRepository.FindSet(x =>
                    x.ProjectId == projectIdRefresh && x.ModificationStatus != ModificationStatus.None)
                .ToList();

            foreach (ExtensionLine modifiedExtensionLine in modifiedExtensionLines)
            {
                GeneratedExtensionLine generatedModifiedExtensionLine = modifiedExtensionLine;

                ExtensionLine downloadedExtensionLine = generatedProjectDataComposite.ExtensionLines
                    .FirstOrDefault(x => x.SystemId == generatedModifiedExtensionLine.SystemId);

                if (downloadedExtensionLine != null)
                {
                    generatedProjectDataComposite.ExtensionLines.Remove(downloadedExtensionLine);
                }
            }
        }

        /// <summary>
        /// Comments are replaced as one block or not at all, judged over every comment whose
        /// OptionId is a SystemId of the project's lines as stored after the insert.
        /// </summary>
        private void flushComments(Guid? projectIdRefresh, GeneratedProjectDataComposite generatedProjectDataComposite)
        {
            HashSet<Guid?> systemIds = _extensionLineRepository.FindSet(x => x.ProjectId == projectIdRefresh)
                .Select(x => x.SystemId)
                .ToHashSet_();

            var existingExtensionLineComments = _extensionLineCommentRepository.FindSetByField<ExtensionLineComment, Guid?>(nameof(ExtensionLineComment.OptionId), systemIds);

            // All is true on an empty result, so a project with no stored comments takes the
            // downloaded ones. A single comment with another status keeps every existing comment
            // and inserts none.
            var noModified = existingExtensionLineComments
                .All(x => x.ModificationStatus == ModificationStatus.None);

            if (noModified)
            {
                // Everything is still synced
                _extensionLineCommentRepository.DeleteSet(existingExtensionLineComments);
                _extensionLineCommentRepository.InsertSet(generatedProjectDataComposite.ExtensionLineComments);
            }
        }
    }
}
