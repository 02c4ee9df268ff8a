/*
 * Cascades an issue's deletion to everything that refers to it, one repository at a time. Comments
 * and issue links are matched by IssueId, and checklist copies and document usages by
 * LinkedToType.Issue. The documents themselves are handled last, by the document parent deleter.
 * Every step matches on the issue's SystemId.
 */
using System.Linq;
using Veldatix.Base.App.Repository.CascadingDeleters;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.CascadingDeleters
{
    /// <summary>
    /// Deletes what belongs to an issue: its comments, links, photos and drawings, and the checklist copies made for it.
    /// </summary>
    public class IssueDeleter : IChildrenDeleter<Issue>
    {
        private readonly IIssueCommentRepository _issueCommentRepository;
        private readonly IIssueLinkRepository _issueLinkRepository;
        private readonly IChecklistCopyLinkRepository _checklistCopyLinkRepository;
        private readonly IDocumentUsageRepository _documentUsageRepository;
        private readonly IDocumentParentDeleter<Issue> _documentParentDeleter;

        public IssueDeleter(IIssueCommentRepository issueCommentRepository, IIssueLinkRepository issueLinkRepository,
            IChecklistCopyLinkRepository checklistCopyLinkRepository, IDocumentUsageRepository documentUsageRepository,
            IDocumentParentDeleter<Issue> documentParentDeleter)
        {
            _issueCommentRepository = issueCommentRepository;
            _issueLinkRepository = issueLinkRepository;
            _checklistCopyLinkRepository = checklistCopyLinkRepository;
            _documentUsageRepository = documentUsageRepository;
            _documentParentDeleter = documentParentDeleter;
        }

        public void DeleteChildren(Issue issue)
        {
            _issueCommentRepository.DeleteSet(_issueCommentRepository.FindSet(x => x.IssueId == issue.SystemId).ToList());
            _issueLinkRepository.DeleteSet(_issueLinkRepository.FindSet(x => x.IssueId == issue.SystemId).ToList());
            // The repository finds the checklist copies itself, by link type and issue id; no
            // query is built here.
            _checklistCopyLinkRepository.DeleteLinkedChecklistCopies(LinkedToType.Issue, issue.SystemId);
            // Document usages record the kind of owner they belong to, so both the type and the id
            // must match. Matching on the id alone could also delete usages that record another
            // LinkedToType with the same id.
            _documentUsageRepository.DeleteSet(_documentUsageRepository.FindSet(x => x.LinkedToType == LinkedToType.Issue && x.LinkedToId == issue.SystemId).ToList());
            // Runs last, after the usages that point at the issue are already gone.
            _documentParentDeleter.DeleteLinkedDocuments(DocumentParentType.Issue, issue);
        }
    }
}
