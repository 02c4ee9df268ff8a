/*
 * Gives every issue comment a new random correlation id when it is inserted, alone or in a batch,
 * and then hands it to the generated base repository to store. Any id the caller already set is
 * replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
    public class IssueCommentRepository : GeneratedIssueCommentRepository, IIssueCommentRepository
    {
        public IssueCommentRepository(ISqliteStorage storage)
            : base(storage)
        {
        }

        public override void Insert(IssueComment entity, InsertOptions insertOptions)
        {
            entity.CorrelationId = Guid.NewGuid();
            base.Insert(entity, insertOptions);
        }

        public override void InsertSet(IEnumerable<IssueComment> entities, InsertOptions insertOptions)
        {
            // The sequence is copied into a list once so that the objects given ids in the loop
            // are the same objects passed to the base. A lazy query enumerated twice could yield
            // fresh objects without ids.
            var issueComments = entities.ToList();
            foreach (var issueComment in issueComments)
            {
                issueComment.CorrelationId = Guid.NewGuid();
            }

            base.InsertSet(issueComments, insertOptions);
        }
    }
}
