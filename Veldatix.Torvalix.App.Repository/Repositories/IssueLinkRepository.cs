/*
 * Keeps links between issues and other records, each named by a link type and an id. Adding a link
 * does nothing if the same issue, type and id triple already exists, so links stay unique.
 * Deleting goes one link at a time. When an issue loses its last link, the issue itself is deleted
 * through the issue repository, which is resolved only when first used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
    public class IssueLinkRepository : GeneratedIssueLinkRepository, IIssueLinkRepository
    {
        /// <summary>
        /// Read through Value only when an orphaned issue has to be removed.
        /// </summary>
        private readonly Lazy<IIssueRepository> _issueRepository;

        public IssueLinkRepository(ISqliteStorage storage, Lazy<IIssueRepository> issueRepository)
            : base(storage)
        {
            _issueRepository = issueRepository;
        }

        public void AddLink(Guid? issueId, LinkedToType linkedToType, Guid? linkedToId)
        {
            if (Exists(x => x.IssueId == issueId && x.LinkedToType == linkedToType && x.LinkedToId == linkedToId))
            {
                return;
            }

            Insert(new IssueLink
            {
                IssueId = issueId,
                LinkedToType = linkedToType,
                LinkedToId = linkedToId
            });
        }

        public void DeleteLinkedIssues(LinkedToType linkedToType, Guid? linkedToId,
            IEnumerable<Guid?> issueIds = null)
        {
            // If issueIds is null, every link to the target is removed; otherwise only links from
            // those issues are removed. For example, with links from issues A, B and C and
            // issueIds {B}, only B's link goes.
            var issueLinks = FindSet(x => x.LinkedToType == linkedToType
                                          && x.LinkedToId == linkedToId);

            if (issueIds != null)
            {
                issueLinks = issueLinks.Where(x => issueIds.Contains(x.IssueId));
            }

            foreach (var issueLink in issueLinks)
            {
                deleteLink(issueLink);
            }
        }

        private void deleteLink(IssueLink issueLink)
        {
            // The id is saved so that the remaining-links check below can still use it once the
            // link row is deleted.
            var issueId = issueLink.IssueId;
            Delete(issueLink);

            // This check runs after Delete, so the link just removed no longer counts. An issue
            // that is also linked to a second target keeps that link and is not deleted.
            if (!Exists(x => x.IssueId == issueId))
            {
                _issueRepository.Value.Delete(_issueRepository.Value.GetById(issueId));
            }
        }
    }
}
