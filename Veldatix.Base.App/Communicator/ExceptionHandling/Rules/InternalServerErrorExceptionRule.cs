/*
 * Converts any 500 response into an InvalidOperationException wrapping the original. A JSON error
 * body supplies the message and is also attached to the original exception as extra details;
 * otherwise the text of an HTML <h3> heading becomes the message. PortableHttpError is the JSON
 * shape read here and by the error-code rule.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using Veldatix.Base.Shared.Model.Services;
using Newtonsoft.Json;

namespace Veldatix.Base.App.Communicator.ExceptionHandling.Rules
{
    public class InternalServerErrorExceptionRule : IErrorRule
    {
        public Exception HandleError(Exception exception, HttpStatusCode? statusCode, string responseContent)
        {
            var message = responseContent;
            PortableHttpError httpError = null;

            try
            {   
                // Default settings ignore unknown properties, so any JSON object parses; an empty
                // body yields null without throwing and leads to the plain branch with an empty
                // message.
                httpError = JsonConvert.DeserializeObject<PortableHttpError>(responseContent);
            }
            catch
            {
                try
                {
                    // Reached when the body is not JSON. Example: "<h3>Server Error</h3>" yields
                    // "Server Error"; with no <h3> match the group value is empty, so the message
                    // becomes empty.
                    message = Regex.Match(responseContent, "<h3>(.*)</h3>").Groups[1].Value;
                }
                catch
                {
                    //Nothing
                }
            }

            if (httpError == null)
            {
                return new InvalidOperationException(message, exception);
            }

            exception.AddAdditionalInfo("portableHttpError", httpError.ToString());
            exception.AddAdditionalInfo("correlationId", httpError.CorrelationId);
            return new InvalidOperationException(httpError.Message + ": " + httpError.ExceptionMessage, exception);
        }

        public bool IsMatch(Exception exception, HttpStatusCode? statusCode, string responseContent)
        {
            if (statusCode != null)
            {
                return statusCode == HttpStatusCode.InternalServerError;
            }

            return false;
        }
    }

    class PortableHttpError
    {
        public string ExceptionMessage { get; set; }

        public string ExceptionType { get; set; }

        public string Message { get; set; }

        public string StackTrace { get; set; }

        public string CorrelationId { get; set; }

        public override string ToString()
        {
            var newLine = Environment.NewLine;
            return $"{newLine}Message:{newLine}{Message}{newLine}{newLine}" +
                   $"ExceptionMessage:{newLine}{ExceptionMessage}{newLine}{newLine}" +
                   $"ExceptionType:{newLine}{ExceptionType}{newLine}{newLine}" +
                   $"StackTrace:{newLine}{StackTrace.MakeStacktraceReadable()}";
        }
    }
}
