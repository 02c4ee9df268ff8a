/*
 * Exception for a failed communication call that records the HTTP method, URL and payload
 * alongside the message and the inner exception.
 */
using System;

namespace Veldatix.Base.App.Service.Exceptions
{
    public class UnexpectedCommunicationException : Exception
    {
        public UnexpectedCommunicationException(string message, Exception innerException, string httpMethod, string url,
            string data) : base(message, innerException)
        {
            HttpMethod = httpMethod;
            Url = url;
            // The payload is stored in the inherited Data dictionary under "payLoad", which
            // ToString reads back.
            Data.Add("payLoad", data);
        }

        public string HttpMethod { get; set; }

        public string Url { get; set; }

        public override string ToString()
        {
            // Places the request details before the standard exception text.
            return "Method: " + HttpMethod + Environment.NewLine +
                   $"Data: {Data["payLoad"]}{Environment.NewLine}" +
                   "Url: " + Url + Environment.NewLine +
                   base.ToString();
        }
    }
}
