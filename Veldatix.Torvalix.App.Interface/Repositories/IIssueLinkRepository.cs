/*
 * Extends the IssueLink repositories with two operations: linking an issue to a LinkedToType
 * target, and deleting the issues linked to a target. The deletion can be narrowed to given issue
 * ids, which are null when omitted.
 */
using System;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public interface IIssueLinkRepository : IGeneratedIssueLinkRepository,
        IRepository<IssueLink>
    {
        void AddLink(Guid? issueId, LinkedToType linkedToType, Guid? linkedToId);
        void DeleteLinkedIssues(LinkedToType linkedToType, Guid? linkedToId, System.Collections.Generic.IEnumerable<Guid?> issueIds = null);

    }
}
