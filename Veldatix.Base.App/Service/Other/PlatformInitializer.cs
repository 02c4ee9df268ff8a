/*
 * Registers services with the Prism container. RegisterTypes first calls RegisterBaseTypes, which
 * adds the Android base services, and then the subclass's RegisterAppSpecificTypes adds app types.
 * RegisterBaseTypes is virtual, so an override that does not call the base method skips every
 * platform registration.
 */
using Veldatix.Base.App.Droid.Services;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Service.Storage;
using Prism.Ioc;

namespace Veldatix.Base.App.Service.Other
{
    public abstract class PlatformInitializer : Prism.IPlatformInitializer
    {
        protected abstract void RegisterAppSpecificTypes(IContainerRegistry container);

        private void platformRegisterBaseTypes(IContainerRegistry container)
        {
            // Singletons: one instance per container shared by every consumer, so state such as
            // CookieStoreService's in-memory cache is shared app-wide.
            container.RegisterSingleton<IAudioService, AudioService>();
            container.RegisterSingleton<IAuthorizationService, AuthorizationService>();
            container.RegisterSingleton<ICookieStoreService, CookieStoreService>();
            container.RegisterSingleton<IDbExportService, DbExportService>();
            container.RegisterSingleton<IDbImportService, DbImportService>();
            container.RegisterSingleton<ICloseApplicationService, CloseApplicationService>();
            container.RegisterSingleton<IFileOpenService, FileOpenService>();
            container.RegisterSingleton<IFilePickerService, FilePickerService>();
            container.RegisterSingleton<ILocalize, Localize>();
            container.RegisterSingleton<IPermissionService, PermissionService>();
            container.RegisterSingleton<IPhotoServiceOnPlatform, PhotoServiceOnPlatform>();
            container.RegisterSingleton<IVersionService, VersionService>();
            container.RegisterSingleton<IHttpClientHandlerFactory, HttpClientHandlerFactory>();
            container.RegisterSingleton<IPhotoRotate, PhotoRotate>();
        }

        public void RegisterTypes(IContainerRegistry container)
        {
            RegisterBaseTypes(container);
            // Runs after the base registrations, so app types can depend on the base services.
            RegisterAppSpecificTypes(container);
        }

        protected virtual void RegisterBaseTypes(IContainerRegistry container)
        {
            platformRegisterBaseTypes(container);
        }
    }
}
