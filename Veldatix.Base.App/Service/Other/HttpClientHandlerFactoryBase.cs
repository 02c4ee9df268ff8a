/*
 * Builds HttpMessageHandler chains for outgoing HTTP calls. A subclass supplies the innermost
 * platform handler through GetNativeHttpClientHandler. GetHandlerPipeline puts a bearer-token
 * handler first, then a handler that logs requests answered with 401, then a new native handler.
 * GetCorrelatedHandlerPipeline only stamps a correlation-id header and adds no token. When the
 * preference allows it, the 401 logger serializes the request, masks the token taken from its
 * Authorization header, and writes the text to the local event log.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Xamarin.Essentials.Interfaces;

namespace Veldatix.Base.App.Service.Other
{
    public abstract class HttpClientHandlerFactoryBase : IHttpClientHandlerFactory
    {
        private readonly IAppConfigRepository _appConfigRepository;
        private readonly IPreferences _preferences;
        /// <summary>
        /// Lazy, so the event logger is only resolved when a 401 is actually logged.
        /// </summary>
        private readonly Lazy<ILocalEventLogger> _eventLogger;

        protected HttpClientHandlerFactoryBase(IAppConfigRepository appConfigRepository,
            IPreferences preferences,
            Lazy<ILocalEventLogger> eventLogger)
        {
            _appConfigRepository = appConfigRepository;
            _preferences = preferences;
            _eventLogger = eventLogger;
        }

        /// <summary>
        /// The correlation id is fixed per pipeline, so every request sent through the returned
        /// handler carries the same id; no Authorization header is added on this path.
        /// </summary>
        public HttpMessageHandler GetCorrelatedHandlerPipeline(Guid correlationId)
        {
            return new CorrelationIdMessageHandler(correlationId) { InnerHandler = GetNativeHttpClientHandler() };
        }

        public HttpMessageHandler GetHandlerPipeline()
        {
            // Order matters: the authentication handler runs first, so by the time the logger sees
            // a 401 the request already holds the bearer token, which the logger then masks.
            var handlerPipeline = new AuthenticationHandler(_appConfigRepository)
            {
                InnerHandler = new UnauthorizedRequestLoggerHandler(_preferences, _eventLogger)
                {
                    InnerHandler = GetNativeHttpClientHandler()
                }
            };

            return  handlerPipeline;
        }

        /// <summary>
        /// Called once per pipeline, so each pipeline built here gets its own native handler
        /// instance.
        /// </summary>
        protected abstract HttpMessageHandler GetNativeHttpClientHandler();

        private class UnauthorizedRequestLoggerHandler : DelegatingHandler
        {
            private readonly IPreferences _preferences;
            private readonly Lazy<ILocalEventLogger> _eventLogger;

            public UnauthorizedRequestLoggerHandler(IPreferences preferences, Lazy<ILocalEventLogger> eventLogger)
            {
                _preferences = preferences;
                _eventLogger = eventLogger;
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var response = await base.SendAsync(request, cancellationToken);

                // The preference is read on each response, so turning 401 logging on or off
                // applies to the next request without rebuilding the pipeline.
                if (response?.StatusCode == System.Net.HttpStatusCode.Unauthorized && _preferences.GetShouldLog401s())
                {
                    await new UnauthorizedRequestLogger(_eventLogger.Value).Log(request);
                }

                return response;
            }
        }

        private class AuthenticationHandler : DelegatingHandler
        {
            private readonly IAppConfigRepository _appConfigRepository;

            public AuthenticationHandler(IAppConfigRepository appConfigRepository)
            {
                _appConfigRepository = appConfigRepository;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // The config is read on every request, so a refreshed token is picked up without
                // rebuilding the pipeline; a null config or an empty token leaves the request
                // without an Authorization header.
                var accessToken = _appConfigRepository.Get()?.AccessToken;

                if (!string.IsNullOrEmpty(accessToken))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                }

                return base.SendAsync(request, cancellationToken);
            }
        }

        private class UnauthorizedRequestLogger
        {
            private readonly ILocalEventLogger _eventLogger;

            public UnauthorizedRequestLogger(ILocalEventLogger value)
            {
                _eventLogger = value;
            }

           
            public async Task Log(HttpRequestMessage request)
            {
                // The token is the Authorization parameter, e.g. for "Bearer abc" it is "abc".
                var accessToken = request?.Headers.Authorization?.Parameter;
                var serializedRequest = await serialize(request);
                // Replace is skipped for an empty token because string.Replace throws on an empty
                // search string; otherwise every occurrence of the token in the serialized text
                // becomes "***".
                _eventLogger.LogLocalEvent("401", string.IsNullOrEmpty(accessToken) ? serializedRequest : serializedRequest.Replace(accessToken, "***"));
            }

            private async Task<string> serialize(HttpRequestMessage request)
            {
                if (request == null) { return "null"; }

                try
                {
                    // Serializing the whole request object can throw, which falls through to the
                    // property-by-property fallback below.
                    var serializedRequest = JsonConvert.SerializeObject(request);
                    var serializedContent = request.Content == null ? "null" : await request.Content.ReadAsStringAsync();

                    return $"{serializedRequest}\n\n{serializedContent}";
                }
                catch
                {
                    // Each property is serialized on its own, so one failing property shows up as
                    // its exception type name, such as "InvalidOperationException", while the
                    // others are still logged.
                    var serializedRequest = JsonConvert.SerializeObject(new {
                        RequestUri = tryCatch(() => request.RequestUri),
                        Version = tryCatch(() => request.Version),
                        Properties = tryCatch(() => request.Properties),
                        Headers = tryCatch(() => request.Headers),
                        Method = tryCatch(() => request.Method)
                    });

                    // Unlike the main path, the fallback content is itself JSON-serialized, so it
                    // appears quoted and escaped.
                    var serializedContent = await tryCatchAsync(async () => request.Content == null ? "null" : await request.Content.ReadAsStringAsync());

                    return $"{serializedRequest}\n\n{serializedContent}";                   
                }
            }

            private string tryCatch(Func<object> f)
            {
                try
                {
                    return JsonConvert.SerializeObject(f.Invoke());
                }
                catch (Exception ex)
                {
                    return ex.GetType().Name;
                }
            }

            private async Task<string> tryCatchAsync(Func<Task<string>> f)
            {
                try
                {
                    var result = await f();
                    return JsonConvert.SerializeObject(result);
                }
                catch (Exception ex)
                {
                    return ex.GetType().Name;
                }
            }
        }

        private class CorrelationIdMessageHandler : DelegatingHandler
        {
            private readonly Guid _correlationId;

            public CorrelationIdMessageHandler(Guid correlationId)
            {
                _correlationId = correlationId;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // The Guid is written in its default hyphenated "D" format.
                request.Headers.Add("x-veldatix-correlationId", _correlationId.ToString());

                return base.SendAsync(request, cancellationToken);
            }
        }
    }
}
