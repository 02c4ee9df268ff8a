/*
 * A rule that checks an exception, optional HTTP status and response body for a match, then maps
 * them to an exception.
 */
using System;
using System.Net;

namespace Veldatix.Base.App.Communicator.ExceptionHandling.Rules
{
    public interface IErrorRule
    {
        bool IsMatch(Exception exception, HttpStatusCode? statusCode, string responseContent);

        Exception HandleError(Exception exception, HttpStatusCode? statusCode, string responseContent);
    }
}
