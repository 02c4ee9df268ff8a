/*
 * Declares asynchronous requests for camera, storage read and storage write permissions, each
 * returning a Xamarin.Essentials PermissionStatus.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Veldatix.Base.App.Interface.Services
{
    public interface IPermissionService
    {
        Task<PermissionStatus> RequestCameraPermission();
        Task<PermissionStatus> RequestStorageReadPermission();
        Task<PermissionStatus> RequestStorageWritePermission();
    }
}
