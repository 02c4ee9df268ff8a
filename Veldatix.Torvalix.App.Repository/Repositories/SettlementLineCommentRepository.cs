/*
 * Gives every settlement line comment a new random correlation id on insert, alone or in a batch,
 * and then stores it through the generated base repository. Any id already on the comment is
 * overwritten.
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
    public class SettlementLineCommentRepository : GeneratedSettlementLineCommentRepository, ISettlementLineCommentRepository
    {
        public SettlementLineCommentRepository(ISqliteStorage storage)
            : base(storage)
        {
        }

        public override void Insert(SettlementLineComment entity, InsertOptions insertOptions)
        {
            entity.CorrelationId = Guid.NewGuid();
            base.Insert(entity, insertOptions);
        }

        public override void InsertSet(IEnumerable<SettlementLineComment> entities, InsertOptions insertOptions)
        {
            // The sequence is copied into a list once so that the ids set in the loop stay on the
            // objects passed to the base, rather than being lost when a lazy sequence is
            // enumerated again.
            var settlementLineComments = entities.ToList();
            foreach (var settlementLineComment in settlementLineComments)
            {
                settlementLineComment.CorrelationId = Guid.NewGuid();
            }

            base.InsertSet(settlementLineComments, insertOptions);
        }
    }
}
