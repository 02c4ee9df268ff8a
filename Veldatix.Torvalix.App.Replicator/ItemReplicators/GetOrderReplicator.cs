/*
 * Replicates get orders for one project from a remote communicator into the local repository.
 * PullAsync(Project) fetches the project's get orders and records the project id. SaveToRepository
 * then writes the orders, their lines and their documents through the line and document
 * replicators, and deletes rows that are no longer linked. The fetched composite and the project
 * id are instance state shared by these two calls, so a pull must come before each save. Post
 * queues one submitted get order and its documents for sending.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Torvalix.App.Interface.Communicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Base.Shared.Model.Services;
using Microsoft.AppCenter;
using Veldatix.Torvalix.Shared.Model.Enums;
using Veldatix.Torvalix.Shared.ReplicationObject;
using DocumentParentType = Veldatix.Torvalix.App.Model.Enums.DocumentParentType;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class GetOrderReplicator : IGetOrderReplicator, IDataPuller
    {
        private readonly IAppConfigRepository _appConfigRepository;
        private readonly IGetOrderCommunicator _getOrderCommunicator;
        private readonly IProjectRepository _projectRepository;
        private readonly IGetOrderRepository _getOrderRepository;
        private readonly IGetOrderLineReplicator _getOrderLineReplicator;
        private readonly IDocumentReplicator _documentReplicator;
        private readonly Lazy<INormalPrioMessageQueue> _messageQueue;
        private readonly ILoggerService _loggerService;

        /// <summary>
        /// Holds the result of the last pull. It is cleared at the start of each pull, then read
        /// and trimmed by removeDuplicates during SaveToRepository.
        /// </summary>
        private GetOrderDataComposite _getOrderDataComposite;

        /// <summary>
        /// Project id of the last pull; SaveToRepository scopes every find and delete to it.
        /// </summary>
        private Guid? _currentProjectId;

        public GetOrderReplicator(IAppConfigRepository appConfigRepository, 
            IGetOrderCommunicator getOrderCommunicator,
            IProjectRepository projectRepository,
            IGetOrderRepository getOrderRepository,
            IGetOrderLineReplicator getOrderLineReplicator,
            IDocumentReplicator documentReplicator,
            Lazy<INormalPrioMessageQueue> messageQueue,
            ILoggerService loggerService)
        {
            _appConfigRepository = appConfigRepository;
            _getOrderCommunicator = getOrderCommunicator;
            _projectRepository = projectRepository;
            _getOrderRepository = getOrderRepository;
            _getOrderLineReplicator = getOrderLineReplicator;
            _documentReplicator = documentReplicator;
            _messageQueue = messageQueue;
            _loggerService = loggerService;
        }

        /// <summary>
        /// Read from the repository on each access, so a changed configuration applies to the next
        /// pull or post.
        /// </summary>
        private AppConfig config => _appConfigRepository.Get();

        /// <summary>
        /// Only the project overload is supported; the parameterless pull from IDataPuller always
        /// throws.
        /// </summary>
        public Task PullAsync() => throw new NotSupportedException();

        public async Task PullAsync(Project project)
        {
            var sw = Stopwatch.StartNew();
            // The previous composite is dropped before the fetch is awaited. If the fetch throws,
            // the field stays null instead of holding stale data from an earlier project.
            clearCache();
            _getOrderDataComposite = await _getOrderCommunicator.GetGetOrdersAsync(config.ResourceCompany, project.No); 
            _currentProjectId = project.SystemId;
            _loggerService.Log(new LogEvent(LogEventName.Timing, new AdditionalInformation()
                    .AddTiming(sw.ElapsedAndStop(), "ElapsedTime")
                    .AddMessage("pullGetOrders"), LogLevel.Verbose)
            );
        }

        public void SaveToRepository()
        {
            var sw = Stopwatch.StartNew();
            var refreshProjectId = _currentProjectId;
            // Captured before any insert, so orphan deletion only considers rows whose
            // LastModified is earlier than the start of this save.
            var timeStamp = DateTime.Now;
            // Get orders are written first. Lines and documents then read the same composite,
            // which flushGetOrders has already trimmed of locally modified orders. Without a prior
            // PullAsync(Project) the composite is null and this call throws.
            flushGetOrders(refreshProjectId, _getOrderDataComposite);
            _getOrderLineReplicator.FlushGetOrderLines(refreshProjectId, _getOrderDataComposite);
            _documentReplicator.FlushDocuments(_getOrderDataComposite, DocumentParentType.GetOrder);

            // Built after the flushes, so the set includes the get orders just inserted.
            var linkedToEntities = getLinkedToEntities();

            // Must run before the line and document cleanup. It removes deleted get orders from
            // the shared linkedToEntities set, so the later calls treat their children as no
            // longer linked.
            DeleteOrphans(refreshProjectId, timeStamp, linkedToEntities);
            _getOrderLineReplicator.DeleteOrphans(refreshProjectId, timeStamp, linkedToEntities);
            _documentReplicator.DeleteDocumentsNotGetOrderDataComposite(refreshProjectId, _getOrderDataComposite,
                linkedToEntities);

            _loggerService.Log(new LogEvent(LogEventName.Timing, new AdditionalInformation()
                    .AddTiming(sw.ElapsedAndStop(), "ElapsedTime")
                    .AddMessage("flushGetOrders"), LogLevel.Verbose)
            );
        }

        /// <summary>
        /// Writes one get order composite without the delete, duplicate or orphan steps of
        /// SaveToRepository, so no local rows are removed first.
        /// </summary>
        public void FlushSingleGetOrder(GetOrderDataComposite getOrderDataComposite)
        {
            _getOrderRepository.InsertSet(getOrderDataComposite.GetOrders);
            _getOrderLineReplicator.FlushGetOrderLinesForSingleGetOrder(getOrderDataComposite);
        }

        public void Post(Guid? getOrderId)
        {
            // Unknown ids and orders not in Submitted status are ignored silently. Only a
            // submitted order gets a command with a fresh message id, followed by its documents.
            if (!_getOrderRepository.TryGetById(getOrderId, out var getOrder))
            {
                return;
            }

            if (getOrder.Status != GetOrderStatusType.Submitted)
            {
                return;
            }

            _messageQueue.Value.AddToQueue(config.ResourceCompany, getOrder, GetOrderCommands.Post, Guid.NewGuid(), "");
            _documentReplicator.Post(getOrder);
        }

        public void DeleteOrphans(Guid? projectIdRefresh, DateTime lastModifiedBefore,
            HashSet<ProjectEntity> linkedToEntities)
        {
            // Candidates are this project's rows last modified before the save began. The list is
            // materialized and then filtered in memory to the rows whose ProjectId matches no
            // EntityId in linkedToEntities.
            var orphanedGetOrders = _getOrderRepository.FindSet(x => x.ProjectId == projectIdRefresh && x.LastModified < lastModifiedBefore).ToList().Where(x => 
                    linkedToEntities.All(e => e.EntityId != x.ProjectId)).ToList();
            // Each deleted order's own entry is removed from the shared set, which the line and
            // document replicators receive afterwards.
            foreach (var getOrder in orphanedGetOrders)
            {
                linkedToEntities.RemoveWhere(e => e.EntityId == getOrder.SystemId);
            }

            _getOrderRepository.DeleteSet(orphanedGetOrders);
        }

        private void clearCache()
        {
            _getOrderDataComposite = null;
        }


        private void flushGetOrders(Guid? projectIdRefresh, GetOrderDataComposite getOrderDataComposite)
        {
            _loggerService.Log(new LogEvent(LogEventName.Quantity, new AdditionalInformation()
                    .AddMeasurement("quantity", getOrderDataComposite.GetOrders.Count)
                    .AddMessage("flushGetOrders"), LogLevel.Verbose)
            );
            
            // Order matters: unmodified local rows are deleted so the incoming copies replace
            // them, while rows with local changes are kept and their incoming copies are dropped
            // by removeDuplicates before the insert. Example: with local A (None) and B (modified)
            // and incoming A, B and C, local A is deleted, incoming B is dropped, and A and C are
            // inserted.
            deleteModifiedNone(projectIdRefresh);

            removeDuplicates(projectIdRefresh, getOrderDataComposite);

            _getOrderRepository.InsertSet(getOrderDataComposite.GetOrders);
        }

        private void deleteModifiedNone(Guid? projectIdRefresh)
        {
            var modifiedNoneHouseModel = _getOrderRepository.FindSet(x =>
                x.ProjectId == projectIdRefresh && x.ModificationStatus == ModificationStatus.None).ToList();

            _getOrderRepository.DeleteSet(modifiedNoneHouseModel);
        }

        /// <summary>
        /// Deletes the getorders that have modifications from the DataCompositeObject so they do not get overwritten
        /// </summary>
        private void removeDuplicates(Guid? projectIdRefresh, GetOrderDataComposite getOrderDataComposite)
        {
            var notNoneLocalGetOrders = _getOrderRepository.FindSet(x =>
                x.ProjectId == projectIdRefresh && x.ModificationStatus != ModificationStatus.None).ToList();

            // Removing from getOrderDataComposite.GetOrders changes the caller's composite, so the
            // later line and document flushes also see the trimmed list.
            foreach (var modifiedGetOrder in notNoneLocalGetOrders)
            {
                var getOrder = getOrderDataComposite.GetOrders.FirstOrDefault(x => x.SystemId == modifiedGetOrder.SystemId);
                if (getOrder != null)
                {
                    getOrderDataComposite.GetOrders.Remove(getOrder);
                }
            }
        }

        private HashSet<ProjectEntity> getLinkedToEntities()
        {
            var linkedToEntities = new HashSet<ProjectEntity>();
            // Combines entries built from every project and every get order in the local store,
            // not only the refreshed project.
            var projectParents = _projectRepository.FindAll().Select(x => new ProjectEntity(x.SystemId, x.SystemId)).ToHashSet_();
            var getOrderParents = _getOrderRepository.FindAll().Select(x => new ProjectEntity(x.ProjectId, x.SystemId)).ToHashSet_();
            linkedToEntities.UnionWith(projectParents);
            linkedToEntities.UnionWith(getOrderParents);
            return linkedToEntities;
        }
    }
}
