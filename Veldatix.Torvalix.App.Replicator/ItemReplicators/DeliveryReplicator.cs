/*
 * Merges a newly received set of deliveries into local storage for one project while keeping
 * deliveries that were changed locally. Stored deliveries with no pending modification are
 * deleted. Received deliveries whose SystemId matches a locally modified one are dropped from the
 * received list, and the rest are inserted. DeleteOrphans separately removes older deliveries
 * whose plot is not among the given linked entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Microsoft.AppCenter;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class DeliveryReplicator : IDeliveryReplicator
    {
        private readonly IDeliveryRepository _deliveryRepository;
        private readonly ILoggerService _loggerService;

        public DeliveryReplicator(IDeliveryRepository deliveryRepository, ILoggerService loggerService)
        {
            _deliveryRepository = deliveryRepository;
            _loggerService = loggerService;
        }

        public void FlushDeliveries(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            // A null list leaves storage unchanged, so nothing is deleted or inserted. An empty
            // list still deletes the unmodified stored deliveries.
            if (projectDataComposite.Deliveries == null)
            {
                return;
            }

            _loggerService.Log(new LogEvent(LogEventName.Quantity, new AdditionalInformation()
                                                                   .AddMeasurement("quantity", projectDataComposite.Deliveries.Count)
                                                                   .AddMessage("flushDeliveries"), LogLevel.Verbose));

            // Example: stored A (None) and B (modified), and received A, B and C. Stored A is
            // deleted, received B is dropped, and A and C are inserted, so the local B survives.
            deleteModifiedNone(projectIdRefresh);
            removeDuplicates(projectIdRefresh, projectDataComposite);

            _deliveryRepository.InsertSet(projectDataComposite.Deliveries);
        }

        /// <summary>
        /// Only deliveries of this project last modified before lastModifiedBefore are candidates.
        /// A candidate is an orphan when no entity in linkedToEntities has its PlotId as EntityId,
        /// so an empty set makes every candidate an orphan.
        /// </summary>
        public void DeleteOrphans(Guid? projectIdRefresh, DateTime lastModifiedBefore, HashSet<ProjectEntity> linkedToEntities)
        {
            var existingDeliveries = _deliveryRepository
                .FindSet(x => x.ProjectId == projectIdRefresh && x.LastModified < lastModifiedBefore)
                .ToList();
            var orphans = existingDeliveries
                .Where(x => linkedToEntities.All(e => e.EntityId != x.PlotId))
                .ToList();
            // Removes from the caller's set every entity whose EntityId equals an orphan's
            // SystemId, so the caller sees the smaller set after the call returns.
            foreach (var delivery in orphans)
            {
                linkedToEntities.RemoveWhere(e => e.EntityId == delivery.SystemId);
            }
            _deliveryRepository.DeleteSet(orphans);
        }

        private void deleteModifiedNone(Guid? projectIdRefresh)
        {
            var deliveries = _deliveryRepository
                .FindSet(x => x.ProjectId == projectIdRefresh && x.ModificationStatus == ModificationStatus.None)
                .ToList();
            _deliveryRepository.DeleteSet(deliveries);
        }

        private void removeDuplicates(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            // modified plotPoints are forced to be included in the delivery replication (because of the msgId),
            // therefor we have to remove duplicates
            var modifiedDeliveries = _deliveryRepository
                .FindSet(x => x.ProjectId == projectIdRefresh && x.ModificationStatus != ModificationStatus.None)
                .ToList();
            // Matching items are removed from projectDataComposite.Deliveries in place, so the
            // caller's list changes too.
            foreach (var modifiedDelivery in modifiedDeliveries)
            {
                var delivery = projectDataComposite.Deliveries.FirstOrDefault(x => x.SystemId == modifiedDelivery.SystemId);
                if (delivery != null)
                {
                    projectDataComposite.Deliveries.Remove(delivery);
                }
            }
        }
    }
}
