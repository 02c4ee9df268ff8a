/*
 * Hands out a general HTTP client and a cookie-keeping HTTP client.
 */
namespace Veldatix.Base.App.Interface.Other
{
    public interface IHttpClientFactory
    {
        IHttpClient GetHttpClient();

        ICookieHttpClient GetVeldatixCookiesHttpClient();
    }
}
