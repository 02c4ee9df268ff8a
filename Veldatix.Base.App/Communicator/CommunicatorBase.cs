/*
 * Gives derived communicators shared helpers: the HTTP client from the injected factory, JSON
 * request bodies, JSON parsing that skips nulls, and a string dictionary seeded with the request
 * method and URL, to which a length-capped exception message can be added.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.Shared.Model.Services;
using Newtonsoft.Json;

namespace Veldatix.Base.App.Communicator
{
    public abstract class CommunicatorBase
    {
        private readonly IHttpClientFactory _httpClientFactory;
        private const int _maxExceptionMessageLength = 5000;

        protected CommunicatorBase(IHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory;
        }

        /// <summary>
        /// Asked of the factory on each access rather than cached in this class.
        /// </summary>
        protected IHttpClient Client => _httpClientFactory.GetHttpClient();

        protected void AddExceptionMessageToDictionary(Dictionary<string, string> parameters, Exception exception)
        {
            var message = exception?.Message ?? string.Empty;
            // A 7000-character message is cut to its first 5000 characters; a null exception or
            // message yields an empty string, so Substring never sees a length past the end.
            var messageLength = message.Length < _maxExceptionMessageLength ? message.Length : _maxExceptionMessageLength;
            parameters.SafeAdd("exceptionMessage", message.Substring(0, messageLength));
        }

        protected StringContent CreateJsonContent(string data)
        {
            var content = new StringContent(data);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            return content;
        }

        protected Dictionary<string, string> GetDictionary(string url, string requestType)
        {
            var parameters = new Dictionary<string, string>();
            // For requestType "GET" and url "/items" the entry is "GET /items" under the key
            // requestUrl.
            parameters.Add("requestUrl", requestType + " " + url);

            return parameters;
        }

        protected T JsonToEntity<T>(string json)
        {
            // Ignore makes JSON nulls leave a property at its default or initializer value instead
            // of setting it to null.
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }
}
