/*
 * Exception subtype with no added members; its one constructor needs message and inner exception.
 */
using System;

namespace Veldatix.Base.App.Service.Exceptions
{
    public class PlatformException : Exception
    {
        public PlatformException(String message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
