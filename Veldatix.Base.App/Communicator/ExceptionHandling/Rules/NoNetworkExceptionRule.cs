/*
 * Decides whether a failure means the server could not be reached and, if so, wraps it in
 * NoNetworkException. Matching uses lowercased full type names, so platform exceptions known only
 * by name are recognised without a type reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Veldatix.Base.App.Service.Exceptions;

namespace Veldatix.Base.App.Communicator.ExceptionHandling.Rules
{
    public class NoNetworkExceptionRule : IErrorRule
    {
        private readonly IEnumerable<string> _exceptionTypeNames = new List<string>
        {
            "Java.Net.SocketTimeoutException",
            "Java.Net.SocketException",
            "Java.Net.ConnectException",
            "java.net.unknownhostexception",
            typeof(WebException).FullName,
            "Java.IO.IOException"
        }.Select(t => t?.ToLower() ?? "").ToList();

        public Exception HandleError(Exception exception, HttpStatusCode? statusCode, string responseContent)
        {
            return new NoNetworkException(exception.Message, exception);
        }

        public bool IsMatch(Exception exception, HttpStatusCode? statusCode, string responseContent)
        {
            if (exception == null)
            {
                return false;
            }

            // A disposed object counts only when it is a NetworkStream, and this returns before
            // the 404 check.
            if (exception is ObjectDisposedException exObjDisposed)
            {
                return exObjDisposed.ObjectName == "System.Net.Sockets.NetworkStream";
            }

            var exFullName = exception.GetType().FullName?.ToLower() ?? "FULLNAME is NULL";

            if (exception is HttpRequestException || _exceptionTypeNames.Contains(exFullName))
            {
                // Transport exceptions count only when no status code arrived; an
                // HttpRequestException from a 500 response falls through and is rejected.
                if (statusCode == null)
                {
                    return true;
                }
            }

            // Any exception with a 404 also counts as no network.
            if (statusCode == HttpStatusCode.NotFound)
            {
                return true;
            }

            return false;
        }
    }
}
