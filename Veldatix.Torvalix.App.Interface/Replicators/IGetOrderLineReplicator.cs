/*
 * Declares writing GetOrder lines from a GetOrderDataComposite, either for a nullable project id
 * or for a single GetOrder. It also deletes orphans by project id, a lastModifiedBefore timestamp
 * and the linked-to entity set.
 */
using System;
using System.Collections.Generic;
using Veldatix.Torvalix.App.Model.Models;

#pragma warning disable 108, 114

namespace Veldatix.Torvalix.App.Interface.Replicators
{
    public interface IGetOrderLineReplicator
    {
        void FlushGetOrderLines(
            Guid? projectIdRefresh,
            GetOrderDataComposite getOrderDataComposite);

        void FlushGetOrderLinesForSingleGetOrder(
            GetOrderDataComposite getOrderDataComposite);

        void DeleteOrphans(
            Guid? projectIdRefresh,
            DateTime lastModifiedBefore,
            HashSet<ProjectEntity> linkedToEntities);
    }
}
