/*
 * Matches an error code string, then processes a queue item with its ErrorCodeException.
 */
using Veldatix.Base.App.Service.Exceptions;

namespace Veldatix.Base.App.Interface.ExceptionHandlers
{
    public interface IErrorCodeProcessor<T>
    {
        bool IsMatch(string errorCode);
        bool Process(T queueItem, ErrorCodeException exception);
    }
}
