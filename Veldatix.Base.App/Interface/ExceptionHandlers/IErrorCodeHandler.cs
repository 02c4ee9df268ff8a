/*
 * For an item of type T, it tells whether an exception is an error code and handles it, returning
 * a flag.
 */
using System;
using Veldatix.Base.App.Service.Exceptions;

namespace Veldatix.Base.App.Interface.ExceptionHandlers
{
    public interface IErrorCodeHandler<T>
    {
        bool ExceptionIsErrorCode(Exception e);

        bool HandleErrorCode(T item, ErrorCodeException e);

        bool HandleErrorCode(T item, Exception e);
    }
}
