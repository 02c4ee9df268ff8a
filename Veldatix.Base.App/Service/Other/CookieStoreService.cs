/*
 * Moves cookies between the Android WebView cookie manager, an in-memory cache and a cookie
 * repository. CacheCookies holds cookies until SaveClientCookies merges them with those read from
 * the WebView for a URL, replaces everything stored with the result, and clears the cache.
 * GetCookies turns stored rows back into System.Net cookies. The WebView is only reached through
 * the virtual Platform members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Android.Webkit;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using CookieRepository = Veldatix.Base.App.Model.Models.Cookie;

namespace Veldatix.Base.App.Service.Other
{
    public class CookieStoreService : ICookieStoreService
    {
        private readonly object _refreshLock = new object();
        private readonly Dictionary<string, Cookie> _cachedCookies = new Dictionary<string, Cookie>();
        private readonly ICookieRepository _cookieRepository;

        public CookieStoreService(ICookieRepository cookieRepository)
        {
            _cookieRepository = cookieRepository;
        }

        public void CacheCookies(IEnumerable<Cookie> cookies)
        {
            foreach (var cookie in cookies)
            {
                // Keyed by domain + "_" + name, so a later cookie with the same domain and name
                // replaces the earlier one; the cache is not locked.
                var cacheKey = cookie.Domain + "_" + cookie.Name;
                _cachedCookies[cacheKey] = cookie;
            }
        }

        public virtual void DeleteAllCookies()
        {
            PlatformDeleteAllCookies();
        }

        public virtual void DeleteClientCookies(string url)
        {
            PlatformDeleteClientCookies(url);
        }

        /// <summary>
        /// Stored cookies are always cleared, but WebView cookies only when the URL carries an
        /// idsrv cookie (see PlatformDeleteClientCookies).
        /// </summary>
        public void DeleteCookies(string url)
        {
            _cookieRepository.DeleteAll();

            DeleteClientCookies(url);
        }

        public virtual IEnumerable<Cookie> GetClientCookies(string url)
        {
            return PlatformGetClientCookies(url);
        }

        public IEnumerable<Cookie> GetCookies()
        {
            var savedCookies = _cookieRepository.FindAll();

            return savedCookies.Select(savedCookie => new Cookie
            {
                Domain = savedCookie.Domain,
                Name = savedCookie.Name,
                Path = savedCookie.Path,
                Value = savedCookie.Value
            });
        }

        public void SaveClientCookies(string url)
        {
            var cookies = GetClientCookies(url);
            var clientCookies = new List<Cookie>(cookies);

            // Cached cookies come after the WebView ones, so SaveCookies' keep-last-per-name rule
            // lets them win over a WebView cookie with the same name.
            clientCookies.AddRange(_cachedCookies.Values);

            SaveCookies(clientCookies);
            _cachedCookies.Clear();
        }

        public int SaveCookies(IEnumerable<Cookie> cookies)
        {
            // Replace-all: stored rows are wiped first, so the input must be the complete set;
            // empty input leaves the store empty.
            _cookieRepository.DeleteAll();

            // Grouped by name only, ignoring domain, keeping the last one in input order. For
            // example, a=1 for x.com followed by a=2 for y.com stores only a=2. Names starting
            // with SignInMessage are dropped, and the returned count is taken after this filter.
            var clientCookies = cookies.GroupBy(c => c.Name)
                .Select(c => c.Last())
                .Where(c => !c.Name.StartsWith("SignInMessage"))
                .Select(cookie => new CookieRepository
                {
                    Domain = cookie.Domain,
                    Name = cookie.Name,
                    Path = cookie.Path,
                    Value = cookie.Value
                })
                .ToList();

            _cookieRepository.InsertSet(clientCookies);

            return clientCookies.Count;
        }

        public virtual IEnumerable<Cookie> PlatformGetClientCookies(string url)
        {
            var cookies = new List<Cookie>();
            lock (_refreshLock)
            {
                // The manager returns a header-style string such as "a=1; b=2".
                var rawCookie = CookieManager.Instance.GetCookie(url);
                if (!string.IsNullOrWhiteSpace(rawCookie))
                {
                    // Splitting on spaces turns "a=1; b=2" into "a=1;" and "b=2". Each part is
                    // split at its first '=' only, so "sid=x=y;" gives name sid and value x=y.
                    // Parts where either side is empty are dropped. A name is cut at its first
                    // ':', and a trailing ';' is removed from the value. The domain is the URL's
                    // host and the path is always "/".
                    var clientCookies = rawCookie.Split(' ');
                    cookies.AddRange(clientCookies.Where(cp => cp.Contains("=")).Select(cookie => cookie.Split(new[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries))
                        .Where(cookieParts => cookieParts.Length >= 2).Select(cookieParts => new { cookieParts, domain = new Uri(url).DnsSafeHost })
                        .Select(a => new { a, name = a.cookieParts[0] = a.cookieParts[0].Contains(":") ? a.cookieParts[0].Substring(0, a.cookieParts[0].IndexOf(":", StringComparison.Ordinal)) : a.cookieParts[0] })
                        .Select(a => new { a, value = a.a.cookieParts[1].EndsWith(";") ? a.a.cookieParts[1].Substring(0, a.a.cookieParts[1].Length - 1) : a.a.cookieParts[1] })
                        .Select(a => new Cookie
                        {
                            Domain = a.a.a.domain,
                            Name = a.a.name,
                            Path = "/",
                            Value = a.value
                        }));

                }
            }
            return cookies;
        }

        public virtual void PlatformDeleteAllCookies()
        {
            CookieManager.Instance.RemoveAllCookie();
        }

        public virtual void PlatformDeleteClientCookies(string url)
        {
            var clientCookies = GetClientCookies(url);
            // Removes every WebView cookie, for all domains, but only when the URL has a cookie
            // named idsrv; otherwise nothing is removed.
            var clientCookiesExist = clientCookies.Any(c => c.Name == "idsrv");

            if (clientCookiesExist)
            {
                CookieManager.Instance.RemoveAllCookie();
            }
        }
    }
}
