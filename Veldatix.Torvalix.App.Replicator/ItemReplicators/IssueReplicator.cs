/*
 * Replaces a project's stored issues, issue links and issue comments with incoming data, but keeps
 * stored records whose ModificationStatus is not None. FlushIssues first captures the project's
 * current issue ids, then deletes None-status links and issues, drops incoming issues and links
 * whose SystemId matches a kept record, and inserts what remains. Comments are replaced only when
 * no stored comment for the captured ids has a status other than None. DeleteOrphans runs
 * separately: it removes older issues that the link helper ties to no project, along with their
 * links, then deletes every link and comment whose target is absent from linkedToEntities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public class IssueReplicator : IIssueReplicator
    {
        private readonly IIssueRepository _issueRepository;
        private readonly IIssueLinkRepository _issueLinkRepository;
        private readonly IIssueCommentRepository _issueCommentRepository;
        private readonly ILinkHelper _linkHelper;
        private readonly ILoggerService _loggerService;

        public IssueReplicator(IIssueRepository issueRepository, IIssueLinkRepository issueLinkRepository,
            IIssueCommentRepository issueCommentRepository, ILinkHelper linkHelper, ILoggerService loggerService)
        {
            _issueRepository = issueRepository;
            _issueLinkRepository = issueLinkRepository;
            _issueCommentRepository = issueCommentRepository;
            _linkHelper = linkHelper;
            _loggerService = loggerService;
        }

        public void FlushIssues(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            _loggerService.Log(new LogEvent(LogEventName.Quantity,
                new AdditionalInformation()
                    .AddMeasurement("quantity", projectDataComposite.Issues.Count)
                    .AddMessage("flushIssues"),
                LogLevel.Verbose));

            // The ids are captured before any deletion, including issues about to be removed, so
            // that flushComments can still find comments belonging to issues deleted by the next
            // call.
            var issueIds = _issueRepository.FindSet(x => x.ProjectId == projectIdRefresh)
                .Select(x => x.SystemId)
                .ToHashSet_();

            // Deletion comes before insertion, so incoming records replace the None-status ones
            // instead of sitting beside them.
            deleteModifiedNone(projectIdRefresh, issueIds);

            // This mutates the caller's Issues and IssueLinks lists; after it returns they hold
            // only items not already kept in the repository.
            removeDuplicates(projectIdRefresh, projectDataComposite);

            _issueRepository.InsertSet(projectDataComposite.Issues);
            _issueLinkRepository.InsertSet(projectDataComposite.IssueLinks);

            flushComments(projectDataComposite, issueIds);
        }

        /// <summary>
        /// linkedToEntities is both read and changed: entries for deleted issues are removed from
        /// it before it decides which links and comments survive. If it is empty, All is true for
        /// every row, so every issue link and issue comment in the repositories is deleted.
        /// </summary>
        public void DeleteOrphans(Guid? projectIdRefresh, DateTime lastModifiedBefore,
            HashSet<ProjectEntity> linkedToEntities)
        {
            var issues = new List<Issue>();
            var issueLinks = new List<IssueLink>();

            foreach (var issue in _issueRepository
                .FindSet(x => x.ProjectId == projectIdRefresh && x.LastModified < lastModifiedBefore)
                .ToList())
            {
                // An issue counts as orphaned when the helper returns null or empty for its
                // SystemId; only issues modified before lastModifiedBefore are checked.
                if (_linkHelper.TryGetProjectIdLinkedToIssue(issue.SystemId).IsNullOrEmpty())
                {
                    issues.Add(issue);
                    issueLinks.AddRange(_issueLinkRepository.FindSet(x => x.IssueId == issue.SystemId));
                    linkedToEntities.RemoveWhere(e => e.EntityId == issue.SystemId);
                }
            }

            _issueRepository.DeleteSet(issues, false);
            _issueLinkRepository.DeleteSet(issueLinks);
            // Links are kept only if their LinkedToId matches some remaining entity; this scans
            // every link, not just this project's.
            issueLinks = _issueLinkRepository.FindAll().Where(x => linkedToEntities.All(e => e.EntityId != x.LinkedToId)).ToList();
            _issueLinkRepository.DeleteSet(issueLinks);

            var issueComments = _issueCommentRepository.FindAll().Where(x => linkedToEntities.All(e => e.EntityId != x.IssueId)).ToList();
            _issueCommentRepository.DeleteSet(issueComments);
        }

        private void deleteModifiedNone(Guid? projectIdRefresh, HashSet<Guid?> issueIds)
        {
            // Links are matched on their IssueId against all captured ids and then narrowed to
            // None status; modified links survive.
            var originalLinks = _issueLinkRepository.FindSetByField<IssueLink, Guid?>("IssueId", issueIds)
                .Where(x => x.ModificationStatus == ModificationStatus.None);

            _issueLinkRepository.DeleteSet(originalLinks);

            var originalIssues = _issueRepository
                .FindSet(x => x.ProjectId == projectIdRefresh && x.ModificationStatus == ModificationStatus.None)
                .ToList();

            _issueRepository.DeleteSet(originalIssues, false);
        }

        /// <summary>
        /// Links are compared across the whole repository, not just this project. Each kept record
        /// removes only the first incoming match, so a SystemId appearing twice in the incoming
        /// list still leaves one copy to insert.
        /// </summary>
        private void removeDuplicates(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            foreach (var modifiedIssue in _issueRepository
                .FindSet(x => x.ProjectId == projectIdRefresh && x.ModificationStatus != ModificationStatus.None)
                .ToList())
            {
                var duplicate = projectDataComposite.Issues.FirstOrDefault(x => x.SystemId == modifiedIssue.SystemId);
                if (duplicate != null)
                {
                    projectDataComposite.Issues.Remove(duplicate);
                }
            }

            foreach (var modifiedIssueLink in _issueLinkRepository
                .FindSet(x => x.ModificationStatus != ModificationStatus.None)
                .ToList())
            {
                var duplicate =
                    projectDataComposite.IssueLinks.FirstOrDefault(x =>
                        x.SystemId == modifiedIssueLink.SystemId);
                if (duplicate != null)
                {
                    projectDataComposite.IssueLinks.Remove(duplicate);
                }
            }
        }

        /// <summary>
        /// All-or-nothing: one stored comment with a status other than None stops both the delete
        /// and the insert, and the incoming comments are dropped. With no stored comments, All is
        /// true and the incoming set is simply inserted.
        /// </summary>
        private void flushComments(ProjectDataComposite projectDataComposite, HashSet<Guid?> issueIds)
        {
            var originalComments = _issueCommentRepository.FindSetByField<IssueComment, Guid?>("IssueId", issueIds);
            if (originalComments.All(x => x.ModificationStatus == ModificationStatus.None))
            {
                _issueCommentRepository.DeleteSet(originalComments);
                _issueCommentRepository.InsertSet(projectDataComposite.IssueComments);
            }
        }
    }
}
