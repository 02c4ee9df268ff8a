/*
 * Records at most one problem per transaction key for queue items, either a thrown exception or a
 * text description. Callers can then check whether a failure repeats a known one, or whether
 * another item of the same transaction has already failed. Registering replaces any earlier entry
 * under the same key and logs it. For exceptions it also posts localized notifications on the main
 * thread. The IsKnownProblem overloads and OtherItemInTransactionContainsError all read the same
 * QueueItemProblems dictionary, keyed by getTransactionId.
 */
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Service.Exceptions;
using Veldatix.Base.App.Service.Localization;
using Prism.Services;
using System;
using System.Collections.Generic;

namespace Veldatix.Base.App.Replicator.MessageQueue
{
    public class QueueItemProblemHandler : IQueueItemProblemHandler
    {
        protected readonly INotificationService NotificationService;
        protected readonly ILoggerService LoggerService;
        private readonly IDeviceService _deviceService;

        /// <summary>
        /// Keyed by getTransactionId, so all parts of one transaction share a single entry, and the
        /// latest registration among them replaces the earlier one.
        /// </summary>
        internal readonly Dictionary<string, QueueProblem> QueueItemProblems = new Dictionary<string, QueueProblem>();
        private readonly EmbeddedResources? _res = EmbeddedResources.Instance;

        public QueueItemProblemHandler(INotificationService notificationService, ILoggerService loggerService, IDeviceService deviceService)
        {
            NotificationService = notificationService;
            LoggerService = loggerService;
            _deviceService = deviceService;
        }

        private string getTransactionId(IQueueItem item)
        {
            if (item.IsTransactionPart)
            {
                return item.TransactionId;
            }
            // Items outside a transaction get a key of their own built from two indexes: Idx 7
            // with RelatedEntityIdx 42 gives "7:42".
            return $"{item.Idx}:{item.RelatedEntityIdx}";
        }

        public void RegisterExceptionAndNotify(Exception exception, IQueueItem item)
        {
            // Removing first keeps Dictionary.Add from throwing on an existing key; for a
            // transaction part this also drops a problem recorded by another item of the same
            // transaction.
            UnRegisterProblem(item);
            QueueItemProblems.Add(getTransactionId(item), new QueueProblem(item, exception));

            LoggerService.Error(exception);

            // A NoNetworkException is logged but raises no error notification; an
            // UnauthorizedException gets the error notice and also a warning asking the user to
            // log in.
            if (!(exception is NoNetworkException))
            {
                PostNotification(_res!.Error, string.Format(_res.ErrorSendingItem, item.Description)!);
            }

            if (exception is UnauthorizedException)
            {
                PostNotification(_res!.Warning, _res.msgPleaseLogin!);
            }
        }

        public void RegisterProblem(string problemDescription, IQueueItem item)
        {
            UnRegisterProblem(item);
            QueueItemProblems.Add(getTransactionId(item), new QueueProblem(item, problemDescription));

            LoggerService.Log(LogEventName.Queue, problemDescription);
        }

        protected virtual void PostNotification(string notificationTitle, string notificationMessage)
        {
            // Notifications are shown on the main thread; being virtual, this is the one point
            // through which both notification kinds pass.
            _deviceService.BeginInvokeOnMainThread(() => { NotificationService.ShowNotification(notificationTitle, notificationMessage); });
        }

        public void UnRegisterProblem(IQueueItem item)
        {
            var transactionId = getTransactionId(item);
            if (QueueItemProblems.ContainsKey(transactionId))
            {
                QueueItemProblems.Remove(transactionId);
            }
        }

        public bool IsKnownProblem(Exception exception, IQueueItem item)
        {
            if (!isProblemRegistered(item, out QueueProblem problem))
            {
                return false;
            }

            if (!problem.IsException)
            {
                return false;
            }

            // Two exceptions count as the same problem when their HResult values match, whatever
            // their type or message.
            if (problem.ThrownException.HResult == exception.HResult)
            {
                return true;
            }

            return false;
        }

        public bool IsKnownProblem(string problemDescription, IQueueItem item)
        {
            if (!isProblemRegistered(item, out QueueProblem problem))
            {
                return false;
            }

            if (problem.IsException)
            {
                return false;
            }

            // Descriptions must match exactly, by ordinal string equality.
            if (problem.ProblemDescription == problemDescription)
            {
                return true;
            }

            return false;
        }

        private bool isProblemRegistered(IQueueItem item, out QueueProblem queueProblem)
        {
            queueProblem = null;
            var transactionId = getTransactionId(item);

            if (!QueueItemProblems.ContainsKey(transactionId))
            {
                return false;
            }

            queueProblem = QueueItemProblems[transactionId];
            // A transaction can share the key, so the entry counts only when it was registered by
            // this very item.
            if (queueProblem.QueueItem.Idx != item.Idx)
            {
                return false;
            }

            return true;
        }

        public bool OtherItemInTransactionContainsError(IQueueItem queueItem)
        {
            if (!queueItem.IsTransactionPart)
            {
                return false;
            }

            var transactionId = getTransactionId(queueItem);

            if (!QueueItemProblems.ContainsKey(transactionId))
            {
                return false;
            }

            var problem = QueueItemProblems[transactionId];

            // True when the transaction's entry was registered by a different item of the same
            // transaction.
            return problem.QueueItem.Idx != queueItem.Idx;
        }

        /// <summary>
        /// Each constructor sets exactly one of ThrownException or ProblemDescription; IsException
        /// tells them apart by checking the exception for null.
        /// </summary>
        internal class QueueProblem
        {
            internal QueueProblem(IQueueItem queueItem, Exception thrownException)
            {
                QueueItem = queueItem;
                ThrownException = thrownException;
            }

            internal QueueProblem(IQueueItem queueItem, string problemDescription)
            {
                QueueItem = queueItem;
                ProblemDescription = problemDescription;
            }

            public string ProblemDescription { get; private set; }

            public bool IsException => ThrownException != null;
            public Exception ThrownException { get; private set; }
            public IQueueItem QueueItem { get; private set; }
        }
    }
}
