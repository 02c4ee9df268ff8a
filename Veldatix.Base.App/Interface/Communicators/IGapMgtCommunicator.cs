/*
 * Works with a management service keyed by product code. It looks up a URL with optional
 * cancellation, and it posts a user's last login validation time, last common-data sync time and
 * app version, plus client information.
 */
using Veldatix.Base.App.Model.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Communicators
{
    public interface IGapMgtCommunicator
    {
        /// <summary>
        /// Gets the URL of the NAV webservices.
        /// </summary>
        Task<string> GetGapUrl(string productCode, CancellationToken cancellationToken = default(CancellationToken));

        Task PostLoginLastValidatedAsync(string username, string productCode, DateTime loginLastValidatedOn);

        Task PostLastCommonDataSyncAsync(string username, string productCode, DateTime commonDataSyncOn);

        Task PostAppVersionAsync(string username, string productCode, string appVersion);

        Task PostClientInformationAsync(ClientInformation clientInformation);
    }
}
