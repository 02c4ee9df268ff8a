/*
 * Error code handler for replication messages; it passes the injected replication message error
 * code processors to the generic base handler and adds no behavior of its own.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.Shared.ReplicationObject.ReplicationObjects;

namespace Veldatix.Base.App.Service.Exceptions
{
    public class ReplicationMessageErrorCodeHandler : ErrorCodeHandlerBase<ReplicationMessage>,
        IReplicationMessageErrorCodeHandler
    {
        public ReplicationMessageErrorCodeHandler(IEnumerable<IReplicationMessageErrorCodeProcessor> errorCodeProcessors)
            : base(errorCodeProcessors)
        {
        }
    }
}
