/*
 * Communication exception that also carries the HTTP status code returned by the server.
 */
using System;
using System.Net;

namespace Veldatix.Base.App.Service.Exceptions
{
    public class UnexpectedServerException : UnexpectedCommunicationException
    {
        public HttpStatusCode HttpStatusCode { get; set; }

        public UnexpectedServerException(string message, Exception innerException, string httpMethod, string url,
            string data, HttpStatusCode httpStatusCode) : base(message, innerException, httpMethod, url, data)
        {
            HttpStatusCode = httpStatusCode;
        }

        public override string ToString()
        {
            // Starts with the status code, then the method, payload and URL, followed by the text
            // produced by the base class ToString.
            return $"HttpStatus: {HttpStatusCode}{Environment.NewLine}" +
                   "Method: " + HttpMethod + Environment.NewLine +
                   $"Data: {Data["payLoad"]}{Environment.NewLine}" +
                   "Url: " + Url + Environment.NewLine +
                   base.ToString();
        }
    }
}
