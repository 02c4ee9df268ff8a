using System;
using System.Web;
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Base.App.Service.Other
{
    /// <summary>
    /// Applies the link the app was started with: "{proxyUrl}/login[?username=...]" sets the server
    /// address (only an http(s) link carries one; another server's identity provider is found again) and the user name in the app's settings. While a user
    /// is signed in, nothing is changed: the app says that the connection cannot be changed before logging out.
    /// </summary>
    public class StartUpUri : IStartUpUri
    {
        private const string LoginPath = "/login";
        private readonly IAppConfigRepository _appConfigRepository;
        private readonly IStartupIssues _startupIssues;
        private readonly INotificationService _notificationService;

        public StartUpUri(IAppConfigRepository appConfigRepository, IStartupIssues startupIssues, INotificationService notificationService)
        {
            _appConfigRepository = appConfigRepository;
            _startupIssues = startupIssues;
            _notificationService = notificationService;
        }

        public void SetUri(Uri uri)
        {
            var link = uri.GetLeftPart(UriPartial.Path);
            // The last "/login" is used, so any earlier one stays part of the server address. Case
            // is ignored, and a link without "/login" changes nothing.
            var loginIndex = link.LastIndexOf(LoginPath, StringComparison.OrdinalIgnoreCase);
            if (loginIndex < 0)
            {
                return;
            }

            var appConfig = _appConfigRepository.Get(true);
            if (!string.IsNullOrEmpty(appConfig.AccessToken))
            {
                _startupIssues.Add(StartupIssue.CannotChangeProxy);
                _notificationService.ShowToastMessage(EmbeddedResources.Instance.msgCannotChangeProxy);
                return;
            }

            // Other schemes can still set the user name, but never the server address.
            if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            {
                var proxyUrl = link.Substring(0, loginIndex).TrimEnd('/') + "/";
                if (!string.Equals(proxyUrl, appConfig.ProxyUrl, StringComparison.OrdinalIgnoreCase))
                {
                    // Another server: its identity provider is found again, as when the URL is changed in the settings.
                    appConfig.GapUrl = null;
                    appConfig.IdentityProviderType = IdentityProviderType.None;
                }

                appConfig.ProxyUrl = proxyUrl;
            }

            // ParseQueryString decodes the value. A missing or empty username keeps the stored
            // one.
            var userName = HttpUtility.ParseQueryString(uri.Query)["username"];
            if (!string.IsNullOrEmpty(userName))
            {
                appConfig.UserName = userName;
            }

            // All changes are saved together.
            _appConfigRepository.Flush();
        }
    }
}
