/*
 * Handles a communication exception given its optional HTTP status, response body and an optional
 * dictionary of extra details.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Veldatix.Base.App.Interface.ExceptionHandlers
{
    public interface ICommunicationExceptionHandler
    {
        void HandleException(Exception exception, HttpStatusCode? statusCode, string responseContent, Dictionary<string, string> additionalInfo = null);
    }
}
