/*
 * Plain Exception subtype that only forwards a message and an inner exception.
 */
using System;

namespace Veldatix.Base.App.Service.Exceptions
{
    public class NoNetworkException : Exception
    {
        public NoNetworkException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
