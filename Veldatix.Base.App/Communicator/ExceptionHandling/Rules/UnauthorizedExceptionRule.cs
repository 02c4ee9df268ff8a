/*
 * Maps a 401 response to UnauthorizedException, keeping the original message and exception as
 * inner; a missing status code or any other code does not match.
 */
using System;
using System.Net;
using Veldatix.Base.App.Service.Exceptions;

namespace Veldatix.Base.App.Communicator.ExceptionHandling.Rules
{
    public class UnauthorizedExceptionRule : IErrorRule
    {
        public Exception HandleError(Exception exception, HttpStatusCode? statusCode, string responseContent)
        {
            return new UnauthorizedException(exception.Message, exception);
        }

        public bool IsMatch(Exception exception, HttpStatusCode? statusCode, string responseContent)
        {
            if (statusCode != null)
            {
                return statusCode == HttpStatusCode.Unauthorized;
            }

            return false;
        }
    }
}
