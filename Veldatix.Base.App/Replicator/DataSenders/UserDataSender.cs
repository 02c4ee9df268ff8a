/*
 * Sends user and device details for queue items related to AppConfig, choosing the call by the
 * item's command. It reads the stored AppConfig first. It then posts the app version, the last
 * common data sync time, or a ClientInformation built from app, device id and device info values,
 * through the management communicator.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Constants;
using Xamarin.Essentials;

namespace Veldatix.Base.App.Replicator.DataSenders
{
    public class UserDataSender : IDataSender
    {
        private readonly IGapMgtCommunicator _gapMgtCommunicator;
        private readonly IAuthenticationParameters _authenticationParameters;
        private readonly IAppConfigRepository _appConfigRepository;
        private readonly IDeviceIdProvider _deviceIdProvider;

        public UserDataSender(IGapMgtCommunicator gapMgtCommunicator, IAuthenticationParameters authenticationParameters, IAppConfigRepository appConfigRepository, IDeviceIdProvider deviceIdProvider)
        {
            _gapMgtCommunicator = gapMgtCommunicator;
            _authenticationParameters = authenticationParameters;
            _appConfigRepository = appConfigRepository;
            _deviceIdProvider = deviceIdProvider;
        }

        public bool IsMatch(IQueueItem item)
        {
            // Matches on the AppConfig name alone, so every command for that entity reaches Send,
            // including ones the switch does not handle.
            return item.RelatedEntityName == typeof(AppConfig).Name;
        }

        public async Task<bool> Send(IQueueItem item)
        {
            // Read before the switch, so the configuration is loaded even for a command that posts
            // nothing.
            var appConfig = _appConfigRepository.Get(true);

            switch (item.Command)
            {
                case "PushAppVersion":
                    await _gapMgtCommunicator.PostAppVersionAsync(appConfig.UserName,
                        _authenticationParameters.ProductCode, appConfig.AppVersion);
                    break;
                case "PushLastCommonDataSync":
                    await _gapMgtCommunicator.PostLastCommonDataSyncAsync(appConfig.UserName,
                        _authenticationParameters.ProductCode, appConfig.CommonDataLastSyncOn);
                    break;
                case "PushClientInformation":
                    // Name, Manufacturer and Model come from Xamarin.Essentials DeviceInfo, and
                    // the device id comes from the injected provider rather than
                    // AppConfig.DeviceId.
                    await _gapMgtCommunicator.PostClientInformationAsync(new ClientInformation()
                    {
                        AppVersion = appConfig.AppVersion,
                        DeviceId = _deviceIdProvider.DeviceId,
                        Name = DeviceInfo.Name,
                        Manufacturer = DeviceInfo.Manufacturer,
                        Model = DeviceInfo.Model
                    });

                    break;
            }
            // An unrecognised command passes through the switch without any call and still yields
            // true, as does every handled command that completes without throwing.
            return true; // Return (boolean) should be used to determine if item should be deleted from queue or not.
        }
    }
}
