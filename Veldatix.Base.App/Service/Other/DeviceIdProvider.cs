/*
 * Reads the stored id from the injected preferences. When the value is missing or empty, it makes
 * a new GUID string and writes it back under the same key, so later reads from that store get the
 * same value.
 */
using System;
using Veldatix.Base.App.Interface.Services;
using Xamarin.Essentials.Interfaces;

namespace Veldatix.Base.App.Service.Other
{
    /// <summary>The id of this installation: made once and kept in the preferences.</summary>
    public class DeviceIdProvider : IDeviceIdProvider
    {
        private readonly IPreferences _preferences;

        public DeviceIdProvider(IPreferences preferences)
        {
            _preferences = preferences;
        }

        public string DeviceId
        {
            get
            {
                var deviceId = _preferences.Get(PreferenceExtension.DeviceId, (string)null);
                // The null default makes an unset key return null, which takes the same branch as
                // an empty stored string.
                if (string.IsNullOrEmpty(deviceId))
                {
                    deviceId = Guid.NewGuid().ToString();
                    _preferences.Set(PreferenceExtension.DeviceId, deviceId);
                }

                return deviceId;
            }
        }
    }
}
