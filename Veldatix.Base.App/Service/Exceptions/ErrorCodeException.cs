/*
 * Holds the app code and error code taken from a message, and as Body the trimmed text after the
 * "#app#code#" marker.
 */
using System;

namespace Veldatix.Base.App.Service.Exceptions
{
    public class ErrorCodeException : Exception
    {
        //Provide a special exception type that holds the extracted error code and app code
        public string ErrorCode { get; }
        public string AppCode { get; }
        public string Body { get; }

        public ErrorCodeException(string appCode, string errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            AppCode = appCode;
            ErrorCode = errorCode;
            // App code "ABC" and error code "E1" give "#ABC#E1#"; if that exact marker, closing #
            // included, is absent, Body stays null.
            string errorCodePrefix = "#" + appCode + "#" + errorCode + "#";
            int errorCodeIndex = message.IndexOf(errorCodePrefix);
            if (errorCodeIndex == -1)
            {
                return;
            }

            Body = message.Substring(errorCodeIndex + errorCodePrefix.Length).Trim();
        }
    }
}
