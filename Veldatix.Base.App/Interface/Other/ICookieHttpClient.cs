/*
 * HTTP client that keeps cookies per URL: callers set or read the cookies for a URL, adjust
 * default headers and send GET requests to a page.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Other
{
    public interface ICookieHttpClient
    {
        HttpRequestHeaders DefaultRequestHeaders { get; }
        void SetNewCookies(IEnumerable<Cookie> cookies, string url);
        IEnumerable<Cookie> GetCookies(string url);
        Task<HttpResponseMessage> GetAsync(string page);
    }
}
