/*
 * Gives every ExtensionLineComment a fresh CorrelationId just before the base insert, for single
 * and batch inserts alike, so any value the caller set is replaced by a new Guid.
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
    public class ExtensionLineCommentRepository : GeneratedExtensionLineCommentRepository, IExtensionLineCommentRepository
    {
        public ExtensionLineCommentRepository(ISqliteStorage storage) : base(storage)
        {
        }

        public override void Insert(ExtensionLineComment entity, InsertOptions insertOptions)
        {
            entity.CorrelationId = Guid.NewGuid();
            base.Insert(entity, insertOptions);
        }

        public override void InsertSet(IEnumerable<ExtensionLineComment> entities, InsertOptions insertOptions)
        {
            // Materialising once means the Guids set in the loop stay on the very objects passed
            // to the base, rather than on a second enumeration.
            var lst = entities.ToList();
            foreach (var item in lst)
            {
                item.CorrelationId = Guid.NewGuid();
            }
            base.InsertSet(lst, insertOptions);
        }
    }
}
