/*
 * Refreshes a project's stored order lines from downloaded data while keeping locally modified
 * rows, and deletes lines whose order is no longer linked. FlushGetOrderLines logs the count and
 * deletes unmodified stored lines. It then drops downloaded lines sharing a SystemId with a
 * modified stored line and inserts the rest. FlushGetOrderLinesForSingleGetOrder only inserts.
 * DeleteOrphans shrinks the caller's set of linked entities by the ids of the lines it deletes.
 */
namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    using Veldatix.Base.App.Interface.Services;
    using Veldatix.Base.App.Interface.Services.Logging;
    using Veldatix.Base.App.Model.Enums;
    using Veldatix.Base.Shared.Model.Enums;
    using Veldatix.Base.Shared.Model.Services;
    using Veldatix.Torvalix.App.Interface.Replicators;
    using Veldatix.Torvalix.App.Interface.Repositories;
    using Veldatix.Torvalix.App.Model.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class GetOrderLineReplicator : IGetOrderLineReplicator
    {
        private readonly IGetOrderLineRepository _getOrderLineRepository;
        private readonly ILoggerService _loggerService;

        public GetOrderLineReplicator(
            IGetOrderLineRepository getOrderLineRepository,
            ILoggerService loggerService)
        {
            _getOrderLineRepository = getOrderLineRepository;
            _loggerService = loggerService;
        }

        public void FlushGetOrderLines(Guid? projectIdRefresh, GetOrderDataComposite getOrderDataComposite)
        {
            // GetOrderLines is read for its Count with no null check, so it must be non-null. The
            // deletes then run before the insert, so modified rows are kept and unmodified ones
            // are replaced.
            _loggerService.Log(
                new LogEvent(
                    logEventName: LogEventName.Quantity,
                    additionalInformation: new AdditionalInformation()
                        .AddMeasurement("quantity", getOrderDataComposite.GetOrderLines.Count)
                        .AddMessage("flushGetOrderLines")));

            this.deleteModifiedNone(projectIdRefresh);
            this.removeDuplicates(projectIdRefresh, getOrderDataComposite);
            this._getOrderLineRepository.InsertSet(getOrderDataComposite.GetOrderLines);
        }

        public void FlushGetOrderLinesForSingleGetOrder(GetOrderDataComposite getOrderDataComposite)
        {
            // No delete or duplicate removal runs first; the composite's lines are inserted as
            // they are.
            this._getOrderLineRepository.InsertSet(getOrderDataComposite.GetOrderLines);
        }

        public void DeleteOrphans(Guid? projectIdRefresh, DateTime lastModifiedBefore, HashSet<ProjectEntity> linkedToEntities)
        {
            // A line last modified before the cutoff is an orphan when no linked entity has its
            // GetOrderId as EntityId; the filter runs in memory after ToList.
            List<GetOrderLine> orphanedModifiedGetOrderLines = this._getOrderLineRepository
                    .FindSet(x => x.ProjectId == projectIdRefresh && x.LastModified < lastModifiedBefore)
                    .ToList()
                    .Where(x => linkedToEntities
                        .All(e => e.EntityId != x.GetOrderId))
                    .ToList();

            foreach (GetOrderLine getOrderLine in orphanedModifiedGetOrderLines)
            {
                // Removing each orphan's SystemId from the caller's set means any later use of
                // that set no longer counts these lines as linked. Example: linked {O1, L1} and
                // line L1 on order O2 is orphaned, so the set becomes {O1}.
                linkedToEntities.RemoveWhere(e => e.EntityId == getOrderLine.SystemId);
            }

            this._getOrderLineRepository.DeleteSet(orphanedModifiedGetOrderLines);
        }

        /// <summary>
        /// GetOrderLines without local modifications will be deleted, because they are replaced by the downloaded ones.
        /// </summary>
        private void deleteModifiedNone(Guid? projectIdRefresh)
        {
            // Rows with any other status stay stored, and removeDuplicates reads exactly those
            // rows next.
            List<GetOrderLine> existingCreatedGetOrderLines = this._getOrderLineRepository
                .FindSet(x => x.ProjectId == projectIdRefresh &&
                         x.ModificationStatus == ModificationStatus.None)
                .ToList();

            this._getOrderLineRepository.DeleteSet(existingCreatedGetOrderLines);
        }

        /// <summary>
        /// Duplicates comming from the server will be removed.
        /// </summary>
        private void removeDuplicates(Guid? projectIdRefresh, GetOrderDataComposite getOrderDataComposite)
        {
            List<GetOrderLine> modifiedGetOrderLines = this._getOrderLineRepository
                .FindSet(x => x.ProjectId == projectIdRefresh && x.ModificationStatus != ModificationStatus.None)
                .ToList();

            // At most one downloaded line per modified stored row is removed, matched by SystemId
            // via FirstOrDefault; all other downloaded lines pass through to the insert.
            foreach (GetOrderLine modifiedGetOrderLine in modifiedGetOrderLines)
            {
                GetOrderLine downloadedGetOrderLine = getOrderDataComposite.GetOrderLines
                    .FirstOrDefault(x => x.SystemId == modifiedGetOrderLine.SystemId);

                if (downloadedGetOrderLine != null)
                {
                    getOrderDataComposite.GetOrderLines.Remove(downloadedGetOrderLine);
                }
            }
        }
    }
}
