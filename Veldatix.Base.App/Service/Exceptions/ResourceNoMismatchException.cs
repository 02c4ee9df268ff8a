/*
 * Exception that carries only a message and no extra data.
 */
using System;

namespace Veldatix.Base.App.Service.Exceptions
{
    public class ResourceNoMismatchException: Exception
    {
        public ResourceNoMismatchException(string message)
            : base(message)
        {
        }
    }
}
