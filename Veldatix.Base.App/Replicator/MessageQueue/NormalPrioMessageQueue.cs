/*
 * Provides the normal-priority message queue for QueueItem entries: it adds no behaviour of its
 * own and only exposes ItemMessageQueue<QueueItem> through INormalPrioMessageQueue.
 */
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Models;
using Prism.Services;

namespace Veldatix.Base.App.Replicator.MessageQueue
{
    public class NormalPrioMessageQueue : ItemMessageQueue<QueueItem>, INormalPrioMessageQueue
    {
        /// <summary>
        /// All ten dependencies go to the base constructor unchanged and in the same order, so any
        /// change to the base signature must be mirrored here.
        /// </summary>
        public NormalPrioMessageQueue(INetworkConnectivityChecker networkConnectivityChecker, INotificationService notificationService, IQueueItemHandler queueItemHandler,
            IQueueItemRepository queueItemRepository, IQueueItemProblemHandler queueItemProblemHandler, ILoggerService loggerService, IAuthorizationService authorizationService,
            IMessageQueueProgressReporter messageQueueProgressReporter, IQueueItemErrorCodeHandler queueItemErrorCodeHandler, IDeviceService deviceService)
            : base(networkConnectivityChecker, notificationService, queueItemHandler, queueItemRepository, queueItemProblemHandler, loggerService,
                authorizationService, messageQueueProgressReporter, queueItemErrorCodeHandler, deviceService)
        {
        }
    }
}
