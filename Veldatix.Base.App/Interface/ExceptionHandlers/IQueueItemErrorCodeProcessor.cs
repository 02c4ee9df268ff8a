/*
 * An IErrorCodeProcessor for queue items that adds no members.
 */
using Veldatix.Base.App.Model.Interfaces;

namespace Veldatix.Base.App.Interface.ExceptionHandlers
{
    public interface IQueueItemErrorCodeProcessor : IErrorCodeProcessor<IQueueItem>
    {
    }
}
