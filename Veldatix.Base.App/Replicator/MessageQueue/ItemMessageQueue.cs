/*
 * Stores pending commands against model entities as queue items in a repository, then replays them
 * in sequence order through a queue item handler. The AddToQueue overloads all go through Insert,
 * which validates the entity, skips a duplicate and stores a new item. FlushQueueWithinSemaphore
 * loads every stored item ordered by SequenceNo and passes each to the handler. It deletes items
 * that succeed and sends failures to the problem handler or the error-code handler, leaving failed
 * items in the repository for a later flush. Items sharing a transaction id stop being sent for
 * the rest of the pass once one of them fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Service.Exceptions;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Prism.Services;

namespace Veldatix.Base.App.Replicator.MessageQueue
{
    /// <summary>
    /// Generic over the stored queue item type; the new() constraint is what lets Insert construct
    /// items directly.
    /// </summary>
    public abstract class ItemMessageQueue<TQueueItem> : BaseMessageQueue where TQueueItem : ModelBase, IQueueItem, new()
    {
        [Serializable]
        public class QueueItemNotProcessedException : Exception
        {
            public QueueItemNotProcessedException() { }
            public QueueItemNotProcessedException(string message) : base(message) { }
            public QueueItemNotProcessedException(string message, Exception inner) : base(message, inner) { }

            /// <summary>
            /// Serialization constructor used by the [Serializable] exception pattern.
            /// </summary>
            protected QueueItemNotProcessedException(System.Runtime.Serialization.SerializationInfo info,
                System.Runtime.Serialization.StreamingContext context)
                : base(info, context)
            {
            }
        }

        /// <summary>
        /// Records problems per queue item, so a repeated known problem is not registered or
        /// notified again, and clears them when the item later succeeds.
        /// </summary>
        readonly IQueueItemProblemHandler _queueItemProblemHandler;
        /// <summary>
        /// Gets the first chance at an ErrorCodeException; returning false escalates it to
        /// processException.
        /// </summary>
        readonly IQueueItemErrorCodeHandler _queueItemErrorCodeHandler;
        /// <summary>
        /// Holds the persisted queue; Insert and QueueContains query it, and the flush reads and
        /// deletes from it.
        /// </summary>
        readonly IRepository<TQueueItem> _queueItemRepository;
        readonly IQueueItemHandler _queueItemHandler;

        protected ItemMessageQueue(
            INetworkConnectivityChecker networkConnectivityChecker,
            INotificationService notificationService,
            IQueueItemHandler queueItemHandler,
            IRepository<TQueueItem> queueItemRepository,
            IQueueItemProblemHandler queueItemProblemHandler,
            ILoggerService loggerService,
            IAuthorizationService authorizationService,
            IMessageQueueProgressReporter messageQueueProgressReporter,
            IQueueItemErrorCodeHandler queueItemErrorCodeHandler,
            IDeviceService deviceService)
            : base(networkConnectivityChecker, notificationService, loggerService, authorizationService, messageQueueProgressReporter, deviceService)
        {
            _queueItemHandler = queueItemHandler;
            _queueItemRepository = queueItemRepository;
            _queueItemProblemHandler = queueItemProblemHandler;
            _queueItemErrorCodeHandler = queueItemErrorCodeHandler;
        }

        /// <summary>
        /// Without a correlation id, Insert receives default(Guid).
        /// </summary>
        public override void AddToQueue(string companyName, ModelBase entity, string command, string transactionId = "")
        {
            Insert(companyName, entity, command, transactionId);
        }

        public override void AddToQueue(string companyName, ModelBase entity, string command, Guid correlationId, string transactionId = "")
        {
            Insert(companyName, entity, command, transactionId, correlationId);
        }

        /// <summary>
        /// Each entity is inserted on its own, so a validation exception on one entity stops the
        /// loop with the earlier entities already queued.
        /// </summary>
        public override void AddToQueue(string companyName, IEnumerable<ModelBase> entities, string command, string transactionId = "")
        {
            foreach (var entity in entities)
            {
                Insert(companyName, entity, command, transactionId);
            }
        }

        /// <summary>
        /// Matches on SystemId for entities implementing ISystemId and on Idx otherwise, plus the
        /// runtime type name, ignoring the command. Idx must have a value, since .Value on an empty
        /// Nullable throws InvalidOperationException.
        /// </summary>
        public override bool QueueContains(ModelBase entity)
        {
            var en = entity as ISystemId;
            var relatedEntityName = entity.GetType().Name;
            var entityIdx = entity.Idx.Value;
            return en == null
                ? _queueItemRepository.Exists(x =>
                    x.RelatedEntityIdx == entityIdx
                    && x.RelatedEntityName == relatedEntityName)
                : _queueItemRepository.Exists(x =>
                    x.RelatedEntityId == en.SystemId
                    && x.RelatedEntityName == relatedEntityName);
        }

        /// <summary>
        /// The duplicate check includes the command. Queuing "Update" twice for the same Order with
        /// Idx 5 stores one item, while "Update" then "Delete" stores two.
        /// </summary>
        protected void Insert(string companyName, ModelBase entity, string command, string transactionId, Guid correlationId = default)
        {
            var en = entity as ISystemId;
            // Entities that expose a SystemId must carry one, because it is their identity in the
            // duplicate check and the stored item.
            if (en != null && en.SystemId.IsNullOrEmpty())
            {
                throw new ArgumentException("The model you are trying to send contains no SystemId.", "entity");
            }
            if (!entity.Idx.HasValue)
            {
                throw new ArgumentException("The model you are trying to send contains no Idx.", "entity");
            }
            var relatedEntityName = entity.GetType().Name;
            var entityIdx = entity.Idx.Value;
            var exists = en == null
                ? _queueItemRepository.Exists(x =>
                    x.RelatedEntityIdx == entityIdx
                    && x.Command == command
                    && x.RelatedEntityName == relatedEntityName)
                : _queueItemRepository.Exists(x =>
                    x.RelatedEntityId == en.SystemId
                    && x.Command == command
                    && x.RelatedEntityName == relatedEntityName);
            // A duplicate returns silently, with no progress report and the existing item
            // unchanged.
            if (exists)
            {
                return;
            }
            // Entities without SystemId get Guid.Empty; IsTransactionPart is true only when a
            // non-empty transaction id was passed.
            var queueItem = new TQueueItem()
            {
                RelatedEntityIdx = entityIdx,
                RelatedEntityId = en != null ? en.SystemId : Guid.Empty,
                LastModified = entity.LastModified,
                TransactionId = transactionId,
                IsTransactionPart = !string.IsNullOrEmpty(transactionId),
                RelatedEntityName = relatedEntityName,
                Command = command,
                CompanyName = companyName,
                Description = entity.ToString(),
                CorrelationId = correlationId
            };

            _queueItemRepository.Insert(queueItem, InsertOptions.UpdateIdx);
            MessageQueueProgressReporter.ReportProgress(ProgressType.ItemProcessed, queueItem);
        }

        protected override async Task FlushQueueWithinSemaphore()
        {
            // Holds transaction ids whose items are still in flight or have failed during this
            // pass.
            var transactionIdCache = new HashSet<string>();
            // The result is materialised with ToList, so the Delete calls inside the loop do not
            // affect the enumeration.
            var allQueueItems = _queueItemRepository.FindAll().OrderBy(x => x.SequenceNo).ToList();
            MessageQueueProgressReporter.ItemsToProcess(allQueueItems);

            foreach (var queueItem in allQueueItems)
            {
                // Skips later items of a transaction whose earlier item failed. Success removes
                // the id again, so the next part of that transaction runs.
                if (transactionIdCache.Contains(queueItem.TransactionId)) { continue; }
                if (queueItem.IsTransactionPart)
                {
                    transactionIdCache.Add(queueItem.TransactionId);
                }
                try
                {
                    MessageQueueProgressReporter.ReportProgress(ProgressType.ProcessingItem, queueItem);
                    // On success the problem is cleared, the item is deleted and its transaction
                    // id is released.
                    if (await _queueItemHandler.Handle(queueItem))
                    {
                        _queueItemProblemHandler.UnRegisterProblem(queueItem);
                        _queueItemRepository.Delete(queueItem);
                        MessageQueueProgressReporter.ReportProgress(ProgressType.ItemSucceeded, queueItem);
                        transactionIdCache.Remove(queueItem.TransactionId);
                    }
                    else
                    {
                        // A false result is recorded as a problem without notification or
                        // exception report, and the item stays queued for the next flush.
                        var problemDescription = $"queueItemhandler {_queueItemHandler} did return false";
                        logProblem(queueItem, problemDescription);
                        processProblem(problemDescription, queueItem);
                    }
                }
                catch (UnauthorizedException exception)
                {
                    logProblem(queueItem, exception.ToString());
                    var loginCheckStatus = await AuthorizationService.IsAuthorizationStillValid();
                    if (loginCheckStatus == LoginCheckStatus.Invalid)
                    {
                        processException(exception, queueItem);
                    }
                }
                catch (ErrorCodeException exception)
                {
                    // Error codes the handler accepts are not escalated; the item still remains in
                    // the repository.
                    logProblem(queueItem, exception.ToString());
                    if (!_queueItemErrorCodeHandler.HandleErrorCode(queueItem, exception))
                    {
                        processException(exception, queueItem);
                    }
                }
                catch (Exception exception)
                {
                    logProblem(queueItem, exception.ToString());
                    processException(exception, queueItem);
                }
            }
        }

        /// <summary>
        /// Logged at Verbose level; null command or entity name fields are written as empty
        /// strings.
        /// </summary>
        void logProblem(TQueueItem queueItem, string problemDescription)
        {
            LoggerService.Log(new LogEvent(LogEventName.Queue,
                new AdditionalInformation().AddMessage($"{problemDescription} in FlushQueue")
                    .AddInformation("Command", queueItem.Command ?? "")
                    .AddInformation("RelatedEntityIdx", $"{queueItem.RelatedEntityIdx}")
                    .AddInformation("RelatedEntityName", queueItem.RelatedEntityName ?? ""),
                Microsoft.AppCenter.LogLevel.Verbose));
        }

        /// <summary>
        /// Registration and notification happen only the first time a problem is seen, but
        /// ReportException runs on every failure.
        /// </summary>
        void processException(Exception exception, IQueueItem queueItem)
        {
            if (!_queueItemProblemHandler.IsKnownProblem(exception, queueItem))
            {
                _queueItemProblemHandler.RegisterExceptionAndNotify(exception, queueItem);
            }
            MessageQueueProgressReporter.ReportException(queueItem, exception);
        }

        /// <summary>
        /// Unlike processException, this path sends no notification and makes no progress report.
        /// </summary>
        void processProblem(string problemDescription, IQueueItem queueItem)
        {
            if (!_queueItemProblemHandler.IsKnownProblem(problemDescription, queueItem))
            {
                _queueItemProblemHandler.RegisterProblem(problemDescription, queueItem);
            }
        }
    }
}
