/*
 * Extendable enum of log event names. Each static field is built by Create, whose CallerMemberName
 * parameter receives the field's own name, so Navigate.Name is "Navigate". The constructor and
 * Create are protected, so subclasses can add names in the same way.
 */
using System.Runtime.CompilerServices;
using Veldatix.Base.App.Model.Enums;

namespace Veldatix.Base.App.Interface.Services.Logging
{
    public class LogEventName : ExtendableEnumBase
    {
        protected LogEventName(string name) : base(name) {}

        protected static LogEventName Create([CallerMemberName] string whereFrom = null)
        {
            // Create returns "unknown" only when a caller passes null explicitly; when the
            // argument is omitted, the member name is filled in.
            return new LogEventName(whereFrom ?? "unknown");
        }

        public static readonly LogEventName Navigate = Create();

        public static readonly LogEventName UserAction = Create();

        public static readonly LogEventName Quantity = Create();

        public static readonly LogEventName Timing = Create();
        public static readonly LogEventName Authorization = Create();
        public static readonly LogEventName Queue = Create();
        public static readonly LogEventName LifeCycle = Create();
        public static readonly LogEventName Miscellaneous = Create();

        public static readonly LogEventName HttpRequest = Create();
    }
}
