/*
 * Keeps one project's stored document usages in step with received data, and sends locally
 * modified usages on through a message queue. A flush deletes stored usages without a pending
 * modification, drops received usages that clash with locally modified ones, and then inserts the
 * rest. DeleteOrphans removes older usages depending on what the link helper returns for them.
 * Post queues every modified usage of a project with the Post command.
 */
using System;
using System.Linq;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.ReplicationObject;
using IDocumentUsageRepository = Veldatix.Torvalix.App.Interface.Repositories.IDocumentUsageRepository;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class DocumentUsageReplicator : IDocumentUsageReplicator
    {
        private readonly IAppConfigRepository _appConfigRepository;
        private readonly IDocumentUsageRepository _documentUsageRepository;
        private readonly ILinkHelper _linkHelper;
        /// <summary>
        /// Lazy delays resolving the queue until Post first reads Value.
        /// </summary>
        private readonly Lazy<INormalPrioMessageQueue> _messageQueue;

        public DocumentUsageReplicator(IAppConfigRepository appConfigRepository,
                                       IDocumentUsageRepository documentUsageRepository,
                                       ILinkHelper linkHelper,
                                       Lazy<INormalPrioMessageQueue> messageQueue)
        {
            _appConfigRepository = appConfigRepository;
            _documentUsageRepository = documentUsageRepository;
            _linkHelper = linkHelper;
            _messageQueue = messageQueue;
        }

        /// <summary>
        /// Reads the app config from the repository on every access, which includes once per usage
        /// inside Post's loop.
        /// </summary>
        private Veldatix.Base.App.Model.Models.AppConfig config => _appConfigRepository.Get(false);

        public void FlushDocumentUsages(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            // Both steps must finish before the insert, so that no received usage replaces a
            // locally modified one with the same SystemId.
            deleteModifiedNone(projectIdRefresh);
            removeDuplicates(projectIdRefresh, projectDataComposite);

            _documentUsageRepository.InsertSet(projectDataComposite.DocumentUsages);
        }

        /// <summary>
        /// The repository query runs when the expression is built. The link-helper check runs for
        /// each usage when deletions is turned into a list for DeleteSet. A usage is deleted when
        /// IsNullOrEmpty holds for the project id the helper returns for its SystemId.
        /// </summary>
        public void DeleteOrphans(Guid? projectIdRefresh, DateTime lastModifiedBefore)
        {
            var deletions = from h in _documentUsageRepository.FindSet(x => x.ProjectId == projectIdRefresh && x.LastModified < lastModifiedBefore).ToList()
                            where Veldatix.Base.Shared.Model.Services.SystemExtensions.IsNullOrEmpty(_linkHelper.TryGetProjectIdLinkedToDocumentUsage(h.SystemId))
                            select h;
            _documentUsageRepository.DeleteSet(deletions.ToList());
        }

        /// <summary>
        /// This filters on project.SystemId rather than a refresh id. Usages with status None are
        /// skipped, and each modified usage is queued once per call.
        /// </summary>
        public void Post(Project project)
        {
            foreach (var documentUsage in _documentUsageRepository
                                              .FindSet(x => x.ProjectId == project.SystemId && x.ModificationStatus != ModificationStatus.None)
                                              .ToList())
            {
                _messageQueue.Value.AddToQueue(config.ResourceCompany, documentUsage, DocumentUsageCommands.Post, "");
            }
        }

        private void deleteModifiedNone(Guid? projectIdRefresh)
        {
            var documentUsages = _documentUsageRepository
                .FindSet(x => x.ProjectId == projectIdRefresh && x.ModificationStatus == ModificationStatus.None)
                .ToList();
            _documentUsageRepository.DeleteSet(documentUsages);
        }

        private void removeDuplicates(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            // modified document usages are forced to be included in the replication (because of the msgId),
            // therefor we have to remove duplicates
            var modifiedDocumentUsages = _documentUsageRepository
                .FindSet(x => x.ProjectId == projectIdRefresh && x.ModificationStatus != ModificationStatus.None)
                .ToList();
            // Example: received usages X and Y, with a locally modified X. Received X is removed
            // from the composite's list, so only Y is inserted and the local X stays.
            foreach (var modifiedDocumentUsage in modifiedDocumentUsages)
            {
                var documentUsage = projectDataComposite.DocumentUsages
                                                        .FirstOrDefault(x => x.SystemId == modifiedDocumentUsage.SystemId);
                if (documentUsage != null)
                {
                    projectDataComposite.DocumentUsages.Remove(documentUsage);
                }
            }
        }
    }
}
