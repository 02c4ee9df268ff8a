/*
 * Carries no data of its own; its single constructor forwards message and inner exception to
 * Exception.
 */
using System;

namespace Veldatix.Base.App.Service.Exceptions
{
    public class UnauthorizedException : Exception
    {
        public UnauthorizedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
