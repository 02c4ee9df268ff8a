/*
 * Signals that a resource manager holds no string for a requested key.
 */
using System;


namespace Veldatix.Base.App.Service.Localization
{
    public class ResourceStringNotFoundException : Exception
    {
        public ResourceStringNotFoundException(string message) : base(message)
        {
        }
    }
}
