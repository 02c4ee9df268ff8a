/*
 * EventArgs for one log entry, holding its name, its AdditionalInformation, an optional Exception
 * and an IsPersisted flag that defaults to true. Every value is set once in the constructor and
 * none is checked for null.
 */
using System;
using Veldatix.Base.Shared.Model.Services;

namespace Veldatix.Base.App.Interface.Services.Logging
{
    public class LogEventArgs : EventArgs
    {
        public string Name { get; }
        public AdditionalInformation AdditionalInformation { get; }
        public Exception Exception { get; }
        public bool IsPersisted { get; }

        public LogEventArgs(string name, AdditionalInformation additionalInformation, Exception exception = null, bool isPersisted = true)
        {
            Name = name;
            AdditionalInformation = additionalInformation;
            Exception = exception;
            IsPersisted = isPersisted;
        }
    }
}
