/*
 * Adds nothing to Exception beyond a constructor taking both message and inner exception.
 */
using System;

namespace Veldatix.Base.App.Service.Exceptions
{
    public class ServerException : Exception
    {
        public ServerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
