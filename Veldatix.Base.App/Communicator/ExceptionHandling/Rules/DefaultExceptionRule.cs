/*
 * Catch-all rule: it matches every failure and passes the original exception through unchanged, so
 * the handler keeps it last as the fallback.
 */
using System;
using System.Net;

namespace Veldatix.Base.App.Communicator.ExceptionHandling.Rules
{
    public class DefaultExceptionRule : IErrorRule
    {
        public Exception HandleError(Exception exception, HttpStatusCode? statusCode, string responseContent)
        {
            return exception;
        }

        public bool IsMatch(Exception exception, HttpStatusCode? statusCode, string responseContent)
        {
            return true;
        }
    }
}
