/*
 * Binds the generic error code handling to queue items, passing the injected queue item processors
 * to the base, which tries them in the given order.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Model.Interfaces;
namespace Veldatix.Base.App.Service.Exceptions
{
    public class QueueItemErrorCodeHandler : ErrorCodeHandlerBase<IQueueItem>, IQueueItemErrorCodeHandler
    {
        public QueueItemErrorCodeHandler(IEnumerable<IQueueItemErrorCodeProcessor> errorCodeProcessors) : base(errorCodeProcessors)
        {
        }
    }
}
