/*
 * Gives every plot comment a new random correlation id on insert, for single and batch inserts
 * alike, and then stores it through the generated base repository.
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
    public class PlotCommentRepository : GeneratedPlotCommentRepository, IPlotCommentRepository
    {
        public PlotCommentRepository(ISqliteStorage storage)
            : base(storage)
        {
        }

        public override void Insert(PlotComment entity, InsertOptions insertOptions)
        {
            entity.CorrelationId = Guid.NewGuid();
            base.Insert(entity, insertOptions);
        }

        public override void InsertSet(IEnumerable<PlotComment> entities, InsertOptions insertOptions)
        {
            // The sequence is copied into a list once so that the objects given ids are the
            // objects passed to the base. A lazy sequence enumerated again could yield new objects
            // without ids.
            var plotComments = entities.ToList();
            foreach (var plotComment in plotComments)
            {
                plotComment.CorrelationId = Guid.NewGuid();
            }

            base.InsertSet(plotComments, insertOptions);
        }
    }
}
