/*
 * Manages System.Net cookies: reading, saving with an int result, caching and deleting them across
 * the store or per URL, with separate client-cookie operations keyed by URL.
 */
using System.Collections.Generic;
using System.Net;

namespace Veldatix.Base.App.Interface.Services
{
    public interface ICookieStoreService
    {
        IEnumerable<Cookie> GetCookies();

        int SaveCookies(IEnumerable<Cookie> cookies);

        void DeleteCookies(string url);

        void CacheCookies(IEnumerable<Cookie> cookies);

        IEnumerable<Cookie> GetClientCookies(string url);

        void SaveClientCookies(string url);

        void DeleteClientCookies(string url);

        void DeleteAllCookies();
    }
}
