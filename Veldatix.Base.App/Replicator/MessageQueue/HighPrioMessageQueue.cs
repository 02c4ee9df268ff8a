using System.Collections.Generic;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.ExceptionHandlers;
using System;
using Prism.Services;

namespace Veldatix.Base.App.Replicator.MessageQueue
{
    /// <summary>
    /// Behaves like ItemMessageQueue, except that every AddToQueue overload calls ForceFlush right
    /// after the add. High-priority items are sent at once instead of waiting in the queue.
    /// </summary>
    public class HighPrioMessageQueue : ItemMessageQueue<HighPrioQueueItem>, IHighPrioMessageQueue
    {
        public HighPrioMessageQueue(
            INetworkConnectivityChecker networkConnectivityChecker,
            INotificationService notificationService,
            IQueueItemHandler queueItemHandler,
            IHighPrioQueueItemRepository queueItemRepository,
            IQueueItemProblemHandler queueItemProblemHandler,
            ILoggerService loggerService,
            IAuthorizationService authorizationService,
            IMessageQueueProgressReporter messageQueueProgressReporter,
            IQueueItemErrorCodeHandler queueItemErrorCodeHandler,
            IDeviceService deviceService)
            : base(networkConnectivityChecker,
                notificationService,
                queueItemHandler,
                queueItemRepository,
                queueItemProblemHandler,
                loggerService,
                authorizationService,
                messageQueueProgressReporter,
                queueItemErrorCodeHandler,
                deviceService)
        {
        }
        
        /// <summary>
        /// Adds the specified Entity to the queue to wait to be sent to the server.
        /// </summary>
        /// <param name="companyName">Company name for the queue</param>
        /// <param name="entity">Entity that should be sent to the server, typically a Domain Entity</param>
        /// <param name="command">Specifies what action to take upon the entity.</param>
        public override void AddToQueue(string companyName, ModelBase entity, string command, string transactionId = "")
        {
            base.AddToQueue(companyName, entity, command, transactionId);
            // The flush comes after the base add, so the new item is already queued when sending
            // starts.
            ForceFlush();
        }

        public override void AddToQueue(string companyName, ModelBase entity, string command, Guid correlationId, string transactionId = "")
        {
            base.AddToQueue(companyName, entity, command, correlationId, transactionId);
            // Same order as the overload above; the correlation id is passed to the base
            // unchanged.
            ForceFlush();
        }

        /// <summary>
        /// Adds multiple entities to the queue, normaly more than one entity will make up a transaction.
        /// Either all or non of the entities will be committed to the database.
        /// </summary>
        /// <param name="companyName">Company name for the queue</param>
        /// <param name="entities">List of Entities that should be sent to the server, typically a Domain Entity</param>
        /// <param name="command">Specifies what action to take upon the entity. Create, Modify or Delete</param>
        /// <param name="transactionId">Set this field optionally if you want to specify the transaction id that will be used for this queue item.</param>
        public override void AddToQueue(string companyName, IEnumerable<ModelBase> entities, string command, string transactionId = "")
        {
            base.AddToQueue(companyName, entities, command, transactionId);
            // A single flush covers the whole batch. It happens only after all entities of the
            // transaction have been added, so they are sent together.
            ForceFlush();
        }
    }
}
