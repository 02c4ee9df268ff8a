/*
 * Resolves services for the Xamarin.Forms application, preferring a container provider registered
 * through SetContainer and otherwise using the Prism container of the running application.
 */
using Prism.Ioc;

namespace Veldatix.Base.App.Service.Other
{
    public static class IocExtensions
    {
        private static IContainerProvider _containerProvider;

        public static void SetContainer(IContainerProvider containerRegistry)
        {
            _containerProvider = containerRegistry;
        }

        public static T Resolve<T>(this Xamarin.Forms.Application currentApplication)
        {
            if (_containerProvider != null)
            {
                return _containerProvider.Resolve<T>();
            }
            else
            {
                // Without a registered provider, currentApplication must be a
                // PrismApplicationBase; otherwise the cast yields null and reading Container
                // throws.
                var container = (currentApplication as Prism.PrismApplicationBase).Container;
                return container.Resolve<T>();
            }
        }
    }
}
