/*
 * Builds two long-lived HTTP clients once, in the constructor, and hands out the same instances on
 * every request: one for the app's API calls and one for cookie-based page access. The API client
 * sends each request through one SendAsync that stamps a correlation id header and, whether the
 * call succeeds or throws, logs the path, method, query and status at verbose level. Its DELETE,
 * GET, POST and PUT helpers only build a request message and delegate to that SendAsync. The
 * cookie client owns its own cookie container and does not follow redirects, so callers see
 * redirect responses and can read or seed cookies per URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.Shared.Model.Constants;
using Veldatix.Base.Shared.Model.Services;
using Xamarin.Essentials.Interfaces;

namespace Veldatix.Base.App.Communicator
{
    public class HttpClientFactory : IHttpClientFactory
    {
        private readonly VeldatixHttpClient _httpClient;
        private readonly VeldatixCookiesHttpClient _veldatixCookiesHttpClient;

        public HttpClientFactory(IPreferences preferences, IHttpClientHandlerFactory httpClientHandlerFactory, IAuthenticationParameters authenticationParameters, ILoggerService loggerService)
        {
            _httpClient = new VeldatixHttpClient(preferences, httpClientHandlerFactory, loggerService);
            _httpClient.SetHeaders(authenticationParameters.ProductCode);

            // A fresh, empty container that lives as long as this factory, so cookies gathered by
            // one caller are seen by every later caller.
            _veldatixCookiesHttpClient = new VeldatixCookiesHttpClient(new CookieContainer());
        }

        /// <summary>
        /// Returns the same instance on every call; its default headers are shared, and disposing
        /// it would affect every other caller.
        /// </summary>
        public IHttpClient GetHttpClient()
        {
            return _httpClient;
        }

        public ICookieHttpClient GetVeldatixCookiesHttpClient()
        {
            return _veldatixCookiesHttpClient;
        }

        /// <summary>
        /// HttpClient built on the handler pipeline from the injected factory, adding correlation
        /// ids and request logging to every call made through the IHttpClient overloads.
        /// </summary>
        private sealed class VeldatixHttpClient : HttpClient, IHttpClient
        {
            private readonly ILoggerService _loggerService;

            public VeldatixHttpClient(IPreferences preferences, IHttpClientHandlerFactory clientHandlerFactory, ILoggerService loggerService) : base(clientHandlerFactory.GetHandlerPipeline())
            {
                // Ten minutes applies to every request; when a cancellation token is also passed,
                // whichever ends first stops the call.
                Timeout = TimeSpan.FromMinutes(10);
                // Read once at construction, so a later change to the preference does not affect
                // this shared client; true sends "Connection: close" on each request.
                DefaultRequestHeaders.ConnectionClose = preferences!.GetShouldHttpClientCloseConnection();
                _loggerService = loggerService;
            }

            public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken, Guid correlationId)
            {
                // An empty Guid means the caller has no id, so a new one is generated and every
                // sent and logged request carries an id.
                if (correlationId == Guid.Empty)
                {
                    correlationId = Guid.NewGuid();
                }

                request.Headers.Add("x-veldatix-correlationId", correlationId.ToString());

                // Stays null if base.SendAsync throws or is cancelled, so the log entry then shows
                // an empty status.
                HttpResponseMessage? response = null;

                try
                {
                    response = await base.SendAsync(request, cancellationToken);
                    return response;
                }
                finally
                {
                    // Runs in finally, so a log entry is written for successful, failed and
                    // cancelled requests alike; only the path and query are logged, not the host.
                    _loggerService.Log(new LogEvent(LogEventName.HttpRequest, new AdditionalInformation().AddMessage(request.RequestUri?.AbsolutePath ?? "")
                        .AddInformation("correlationId", correlationId.ToString())
                        .AddInformation("method", $"{request.Method}")
                        .AddInformation("query", request.RequestUri?.Query ?? "")
                        .AddInformation("responseStatus", $"{response?.StatusCode}"), Microsoft.AppCenter.LogLevel.Verbose));
                }
            }

            /// <summary>
            /// Overloads without a token pass CancellationToken.None, so only the ten-minute
            /// Timeout can end the call.
            /// </summary>
            public async Task<HttpResponseMessage> DeleteAsync(string url, Guid correlationId)
            {
                var request = new HttpRequestMessage(HttpMethod.Delete, url);
                var result = await SendAsync(request, CancellationToken.None, correlationId);
                return result;
            }

            public async Task<HttpResponseMessage> DeleteAsync(string url, CancellationToken cancellationToken, Guid correlationId)
            {
                var request = new HttpRequestMessage(HttpMethod.Delete, url);
                var result = await SendAsync(request, cancellationToken, correlationId);
                return result;
            }

            public async Task<HttpResponseMessage> GetAsync(string url, Guid correlationId)
            {
                var request = new HttpRequestMessage(HttpMethod.Get, url);
                var result = await SendAsync(request, CancellationToken.None, correlationId);
                return result;
            }

            public async Task<HttpResponseMessage> GetAsync(string url, CancellationToken cancellationToken, Guid correlationId)
            {
                var request = new HttpRequestMessage(HttpMethod.Get, url);
                var result = await SendAsync(request, cancellationToken, correlationId);
                return result;
            }

            public async Task<HttpResponseMessage> PostAsync(string url, HttpContent httpContent, Guid correlationId)
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url)
                {
                    Content = httpContent
                };
                var result = await SendAsync(request, CancellationToken.None, correlationId);
                return result;
            }

            public async Task<HttpResponseMessage> PostAsync(string url, HttpContent httpContent, CancellationToken cancellationToken, Guid correlationId)
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url)
                {
                    Content = httpContent
                };
                var result = await SendAsync(request, cancellationToken, correlationId);
                return result;
            }

            public async Task<HttpResponseMessage> PutAsync(string url, HttpContent httpContent, Guid correlationId)
            {
                var request = new HttpRequestMessage(HttpMethod.Put, url)
                {
                    Content = httpContent
                };
                var result = await SendAsync(request, CancellationToken.None, correlationId);
                return result;
            }

            public async Task<HttpResponseMessage> PutAsync(string url, HttpContent httpContent, CancellationToken cancellationToken, Guid correlationId)
            {
                var request = new HttpRequestMessage(HttpMethod.Put, url)
                {
                    Content = httpContent
                };
                var result = await SendAsync(request, cancellationToken, correlationId);
                return result;
            }
        }

        /// <summary>
        /// Cookie-aware HttpClient whose handler shares the container held here, so cookies set
        /// through this class are sent with requests and cookies from responses can be read back.
        /// </summary>
        private sealed class VeldatixCookiesHttpClient : HttpClient, ICookieHttpClient
        {
            /// <summary>
            /// With redirects off, 3xx responses come back to the caller, and any cookies they set
            /// are still stored in the container.
            /// </summary>
            public VeldatixCookiesHttpClient(CookieContainer cookieContainer) : base(new HttpClientHandler
            {
                CookieContainer = cookieContainer,
                AllowAutoRedirect = false
            })
            {
                // Keeps the same container instance given to the handler; a separate container
                // would not be sent by the handler.
                this.cookieContainer = cookieContainer;
            }

            public void SetNewCookies(IEnumerable<Cookie> cookies, string url)
            {
                // A null sequence is ignored; each cookie is added for the given URL, and new Uri
                // throws UriFormatException when url is not an absolute URI.
                if (cookies != null)
                {
                    foreach (var cookie in cookies)
                    {
                        cookieContainer.Add(new Uri(url), cookie);
                    }
                }
            }

            public IEnumerable<Cookie> GetCookies(string url)
            {
                // CookieCollection is non-generic, hence the Cast; only cookies whose domain and
                // path match the URL are returned.
                return cookieContainer.GetCookies(new Uri(url)).Cast<Cookie>();
            }

            /// <summary>
            /// Explicit interface members exposing the base HttpClient's headers and GetAsync; that
            /// GetAsync uses HttpClient's default timeout, since this class sets none.
            /// </summary>
            HttpRequestHeaders ICookieHttpClient.DefaultRequestHeaders => base.DefaultRequestHeaders;
            Task<HttpResponseMessage> ICookieHttpClient.GetAsync(string page) => base.GetAsync(page);
            private CookieContainer cookieContainer { get; }
        }
    }
}
