/*
 * Lets a filter rule be written against one exception type. IsMatch checks the type by default.
 * The non-generic ShouldIgnore and CreateErrorCode cast to T and forward to the typed abstract
 * versions.
 */
using System;
using Veldatix.Base.App.Interface.Services;

namespace Veldatix.Base.App.Service.Loggers
{
    public abstract class ExceptionFilterRuleBase<T> : IExceptionFilterRule
    where T : Exception
    {
        public virtual bool IsMatch(Exception exception)
        {
            return IsTypeMatch(exception);
        }

        protected bool IsTypeMatch(Exception exception)
        {
            return exception is T;
        }

        protected bool IsTypeMatch(Exception exception, out T typedException)
        {
            var isMatch = exception is T;
            typedException = isMatch ? exception as T : default(T);
            return isMatch;
        }

        public abstract bool ShouldIgnore(T exception);
        public abstract string CreateErrorCode(T exception);

        public string Uncategorized => "uncategorized";

        /// <summary>
        /// The cast throws InvalidCastException for an exception that is not T, so IsMatch must be
        /// checked first.
        /// </summary>
        public bool ShouldIgnore(Exception exception)
        {
            return ShouldIgnore((T)exception);
        }

        public string CreateErrorCode(Exception exception)
        {
            return CreateErrorCode((T)exception);
        }
    }
}
