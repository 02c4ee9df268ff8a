// Stand-in for the Android head's platform initializer (006), not the Android code: it registers what the
// Android PlatformInitializers register, the project's own classes where they compile here and plain
// stand-ins for the device itself (DeviceServices.cs).
using System;
using System.IO;
using Prism.Ioc;
using Veldatix.Base.App.Droid.Services;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.Service.Storage;

namespace Veldatix.Torvalix.App.Droid.Services
{
    public class PlatformInitializer : Prism.IPlatformInitializer
    {
        /// <summary>
        /// Does what Android's activity does before the app is made: the app's data folder becomes the folder of its
        /// preferences and, as its personal folder, of its databases.
        /// </summary>
        public PlatformInitializer(string appDataFolder)
        {
            Directory.CreateDirectory(Path.Combine(appDataFolder, "Documents"));
            Environment.SetEnvironmentVariable("HOME", appDataFolder);
            Xamarin.Essentials.FileSystem.AppDataDirectory = appDataFolder;
        }

        public void RegisterTypes(IContainerRegistry container)
        {
            container.RegisterSingleton<IAuthorizationService, AuthorizationService>();
            container.RegisterSingleton<IDbImportService, DbImportService>();
            container.RegisterSingleton<IFilePickerService, FilePickerService>();
            container.RegisterSingleton<ILocalize, Localize>();
            container.RegisterSingleton<IPermissionService, PermissionService>();
            container.RegisterSingleton<IDbExportService, DbExportService>();
            container.RegisterSingleton<IHttpClientHandlerFactory, HttpClientHandlerFactory>();
            container.RegisterSingleton<IPhotoRotate, IPhotoRotate.DefaultPhotoRotate>();
            container.RegisterSingleton<IAudioService, AudioService>();
            container.RegisterSingleton<ICookieStoreService, CookieStoreService>();
            container.RegisterSingleton<ICloseApplicationService, CloseApplicationService>();
            container.RegisterSingleton<IFileOpenService, FileOpenService>();
            container.RegisterSingleton<IPhotoServiceOnPlatform, PhotoServiceOnPlatform>();
            container.RegisterSingleton<IVersionService, VersionService>();
            container.RegisterSingleton<INotificationService, NotificationService>();
            container.RegisterSingleton<IKeyboardHeightService, KeyboardHeightService>();
        }
    }
}
