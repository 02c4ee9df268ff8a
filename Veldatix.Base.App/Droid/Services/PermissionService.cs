/*
 * Requests camera, storage-read and storage-write permission through Xamarin.Essentials. All three
 * public methods go through one generic helper, which checks the current status and prompts the
 * user only when the permission is not already granted.
 */
using System;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Services;
using Xamarin.Essentials;

namespace Veldatix.Base.App.Droid.Services
{
    public class PermissionService : Xamarin.Essentials.Permissions.BasePlatformPermission, IPermissionService
    {
        public async Task<PermissionStatus> RequestCameraPermission()
        {
            var response = await checkAndRequestPermission<Xamarin.Essentials.Permissions.Camera>();

            return response;
        }

        public async Task<PermissionStatus> RequestStorageReadPermission()
        {
            var response = await checkAndRequestPermission<Xamarin.Essentials.Permissions.StorageRead>();

            return response;
        }

        public async Task<PermissionStatus> RequestStorageWritePermission()
        {
            var response = await checkAndRequestPermission<Xamarin.Essentials.Permissions.StorageWrite>();

            return response;
        }

        /// <summary>
        /// Any status other than Granted, Denied included, leads to a request. The request's result
        /// is returned unchanged, so callers must still test it for Granted.
        /// </summary>
        private async Task<PermissionStatus> checkAndRequestPermission<T>() where T : Xamarin.Essentials.Permissions.BasePermission, new()
        {
            PermissionStatus response;
            response = await Xamarin.Essentials.Permissions.CheckStatusAsync<T>();

            if (response == PermissionStatus.Granted)
            {
                return response;
            }

            response = await Xamarin.Essentials.Permissions.RequestAsync<T>();

            return response;
        }
    }
}
