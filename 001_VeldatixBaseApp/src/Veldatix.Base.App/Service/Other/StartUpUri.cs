using System;
using System.Web;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;

namespace Veldatix.Base.App.Service.Other
{
    /// <summary>
    /// Applies the link the app was started with: "{proxyUrl}/login[?username=...]" sets the server
    /// address (and the user name) in the app's settings.
    /// </summary>
    public class StartUpUri : IStartUpUri
    {
        private const string LoginPath = "/login";
        private readonly IAppConfigRepository _appConfigRepository;

        public StartUpUri(IAppConfigRepository appConfigRepository)
        {
            _appConfigRepository = appConfigRepository;
        }

        public void SetUri(Uri uri)
        {
            var link = uri.GetLeftPart(UriPartial.Path);
            var loginIndex = link.LastIndexOf(LoginPath, StringComparison.OrdinalIgnoreCase);
            if (loginIndex < 0)
            {
                return;
            }

            var appConfig = _appConfigRepository.Get(true);
            appConfig.ProxyUrl = link.Substring(0, loginIndex).TrimEnd('/') + "/";
            var userName = HttpUtility.ParseQueryString(uri.Query)["username"];
            if (!string.IsNullOrEmpty(userName))
            {
                appConfig.UserName = userName;
            }

            _appConfigRepository.Flush();
        }
    }
}
