/*
 * Reads a product's gap URL and posts usage facts: last login validation, last common data sync,
 * app version and client information. The three update methods put all values in the URL path and
 * post an empty string body. The feature check, made on every call, decides whether the username
 * segment is left out.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.FeatureToggles;
using Veldatix.Base.Shared.Model.Services;

namespace Veldatix.Base.App.Communicator.Communicators
{
    public class GapMgtCommunicator : IGapMgtCommunicator
    {
        private readonly IBaseFeatureController _baseFeatureController;
        private readonly IReadCommunicator _readCommunicator;
        private readonly IWriteCommunicator _writeCommunicator;

        public GapMgtCommunicator(
            IBaseFeatureController baseFeatureController,
            IReadCommunicator readCommunicator,
            IWriteCommunicator writeCommunicator)
        {
            _baseFeatureController = baseFeatureController;
            _readCommunicator = readCommunicator;
            _writeCommunicator = writeCommunicator;
        }

        public async Task<string> GetGapUrl(string productCode, CancellationToken cancellationToken = default)
        {
            // Unlike the update methods, productCode is not passed through UrlSafe here.
            string getGapUrl = $"api/v1/gapurl/{productCode}";
            var url = await _readCommunicator.GetRequestAsync<string>(getGapUrl, cancellationToken);
            // Strips surrounding double quotes in case the string arrives JSON-quoted, so
            // "\"abc\"" becomes abc. A null url would throw here.
            return url.Trim('"');
        }

        public Task PostLoginLastValidatedAsync(string username, string productCode, DateTime loginLastValidatedOn)
        {
            // Example: with the check true and product P1 the path is
            // api/v1/updateloginlastvalidated/P1/{date}. With it false the username comes before
            // P1. The date's text form comes from UrlSafe.
            string updateLoginLastValidatedUrl = _baseFeatureController.IsUsernameInUrlDisallowed()
                ? $"api/v1/updateloginlastvalidated/{productCode.UrlSafe()}/{loginLastValidatedOn.UrlSafe()}"
                : $"api/v1/updateloginlastvalidated/{username.UrlSafe()}/{productCode.UrlSafe()}/{loginLastValidatedOn.UrlSafe()}";
            // The task is returned without awaiting, so exceptions surface when the caller awaits
            // it.
            return _writeCommunicator.PostRequestAsync<string>(updateLoginLastValidatedUrl, string.Empty);
        }

        public Task PostLastCommonDataSyncAsync(string username, string productCode, DateTime commonDataSyncOn)
        {
            string updateLastCommonDataSyncUrl = _baseFeatureController.IsUsernameInUrlDisallowed()
                ? $"api/v1/updatelastcommondatasync/{productCode.UrlSafe()}/{commonDataSyncOn.UrlSafe()}"
                : $"api/v1/updatelastcommondatasync/{username.UrlSafe()}/{productCode.UrlSafe()}/{commonDataSyncOn.UrlSafe()}";
            return _writeCommunicator.PostRequestAsync<string>(updateLastCommonDataSyncUrl, string.Empty);
        }

        public Task PostAppVersionAsync(string username, string productCode, string appVersion)
        {
            string updateAppVersionUrl = _baseFeatureController.IsUsernameInUrlDisallowed()
                ? $"api/v1/updateappversion/{productCode.UrlSafe()}/{appVersion.UrlSafe()}"
                : $"api/v1/updateappversion/{username.UrlSafe()}/{productCode.UrlSafe()}/{appVersion.UrlSafe()}";
            return _writeCommunicator.PostRequestAsync<string>(updateAppVersionUrl, string.Empty);
        }

        /// <summary>
        /// The only update that sends a body; the ClientInformation object is posted to a fixed
        /// route.
        /// </summary>
        public Task PostClientInformationAsync(ClientInformation clientInformation)
        {
            string updateClientInformationUrl = "api/v1/updateclientinformation";
            return _writeCommunicator.PostRequestAsync(updateClientInformationUrl, clientInformation);
        }
    }
}
