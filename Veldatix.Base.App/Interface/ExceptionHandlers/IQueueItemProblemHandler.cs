/*
 * Tracks problems per queue item: it registers them from an exception, with notification, or from
 * a description. It also clears them, checks whether a problem is already known and checks other
 * items in the same transaction for errors.
 */
using Veldatix.Base.App.Model.Interfaces;
using System;

namespace Veldatix.Base.App.Interface.ExceptionHandlers
{
    public interface IQueueItemProblemHandler
    {
        void RegisterExceptionAndNotify(Exception exception, IQueueItem item);

        void RegisterProblem(string problemDescription, IQueueItem item);

        void UnRegisterProblem(IQueueItem item);

        bool IsKnownProblem(string problemDescription, IQueueItem item);

        bool IsKnownProblem(Exception exception, IQueueItem item);

        bool OtherItemInTransactionContainsError(IQueueItem queueItem);
    }
}
