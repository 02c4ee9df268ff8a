/*
 * Keeps a project's stored purchase orders in line with incoming application data and queues
 * single orders for sending. FlushPurchaseOrders skips everything when the composite holds no
 * order collection. Otherwise it logs the count, removes the orders stored under the project id,
 * and inserts the incoming ones. Post loads one order by id and adds it to the normal-priority
 * queue as a create command, together with the resource company from the app configuration.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.ReplicationObject;
using Microsoft.AppCenter;
using System;
using System.Linq;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class PurchaseOrderReplicator : IPurchaseOrderReplicator
    {
        private readonly IAppConfigRepository _appConfigRepository;
        private readonly IPurchaseOrderRepository _purchaseOrderRepository;
        /// <summary>
        /// Wrapped in Lazy so the queue is only resolved on the first call to Post; flushing never
        /// creates it.
        /// </summary>
        private readonly Lazy<INormalPrioMessageQueue> _messageQueue;
        private readonly ILoggerService _loggerService;

        public PurchaseOrderReplicator(IAppConfigRepository appConfigRepository, IPurchaseOrderRepository purchaseOrderRepository,
            Lazy<INormalPrioMessageQueue> messageQueue, ILoggerService loggerService)
        {
            _appConfigRepository = appConfigRepository;
            _purchaseOrderRepository = purchaseOrderRepository;
            _messageQueue = messageQueue;
            _loggerService = loggerService;
        }

        /// <summary>
        /// Fetched from the repository on every access, so each Post reads the configuration afresh
        /// instead of holding it in this instance.
        /// </summary>
        AppConfig config => _appConfigRepository.Get(false);

        public void FlushPurchaseOrders(Guid? projectIdRefresh, ApplicationDataComposite applicationDataComposite)
        {
            if (applicationDataComposite.PurchaseOrders == null)
                return;

            _loggerService.Log(new LogEvent(LogEventName.Quantity, new AdditionalInformation()
                .AddMeasurement("quantity", applicationDataComposite.PurchaseOrders.Count)
                .AddMessage("flushPurchaseOrders"), LogLevel.Verbose));

            var existingPurchaseOrders = _purchaseOrderRepository.FindSetByField<PurchaseOrder, Guid?>("ProjectId", new[] { projectIdRefresh });
            _purchaseOrderRepository.DeleteSet(existingPurchaseOrders);

            _purchaseOrderRepository.InsertSet(applicationDataComposite.PurchaseOrders);
        }

        public void Post(Guid? purchaseOrderId)
        {
            var purchaseOrder = _purchaseOrderRepository.GetById(purchaseOrderId);
            // Each call generates a new Guid, so posting the same order twice passes two different
            // identifiers to the queue.
            _messageQueue.Value.AddToQueue(config.ResourceCompany, purchaseOrder, ApplicationCommands.Create, Guid.NewGuid(), "");
        }
    }
}
