/*
 * Recognises 500 responses whose JSON error body carries a coded message and converts them into
 * ErrorCodeException. IsMatch parses the body strictly and tests the message against a pattern of
 * two hash-delimited tokens, and HandleError then extracts both tokens.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using Veldatix.Base.App.Service.Exceptions;
using Veldatix.Base.Shared.Model.Services;
using Newtonsoft.Json;

namespace Veldatix.Base.App.Communicator.ExceptionHandling.Rules
{
    public class ErrorCodeExceptionRule : IErrorRule
    {
        /// <summary>
        /// Example: a message containing "#AUTH#Token_Expired#" gives group 1 "AUTH" (uppercase
        /// letters only) and group 2 "Token_Expired".
        /// </summary>
        const string errorCodePattern = @"#([A-Z]+)#([A-Za-z0-9_]+)#";

        public bool IsMatch(
            Exception exception,
            HttpStatusCode? statusCode,
            string responseContent)
        {
            if (statusCode != HttpStatusCode.InternalServerError || String.IsNullOrEmpty(responseContent))
            {
                return false;
            }
            // Strict parse: a body with any property not on PortableHttpError fails here, so this
            // rule does not match it.
            var check = TryParseJson<PortableHttpError>(responseContent, out var result);
            return check && !result.ExceptionMessage.IsNullOrEmpty() && Regex.IsMatch(result.ExceptionMessage, errorCodePattern);
        }

        public Exception HandleError(
            Exception exception,
            HttpStatusCode? statusCode,
            string responseContent)
        {
            // Lenient deserialization is enough because IsMatch has already accepted this body.
            var responseObject = JsonConvert.DeserializeObject<PortableHttpError>(responseContent);
            var groups = Regex.Match(responseObject.ExceptionMessage, errorCodePattern);
            return new ErrorCodeException(
                groups.Groups[1].Value,
                groups.Groups[2].Value,
                responseObject.ExceptionMessage,
                exception);
        }

        internal static bool TryParseJson<T>(string jsonString, out T result) where T : class
        {
            bool success = true;
            var settings = new JsonSerializerSettings
            {
                Error = (sender, args) => { success = false; args.ErrorContext.Handled = true; },
                MissingMemberHandling = MissingMemberHandling.Error
            };
            result = JsonConvert.DeserializeObject<T>(jsonString, settings);
            return success;
        }
    }
}
