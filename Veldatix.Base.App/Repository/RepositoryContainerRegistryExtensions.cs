/*
 * Registers the app configuration repositories with the Prism container as singletons. The
 * concrete AppConfigRepository is one shared instance, resolved both for IAppModelVersionUpdater
 * and as the store behind the cached IAppConfigRepository.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Repository.Repositories;
using Prism.Ioc;

namespace Veldatix.Base.App.Repository
{
    public static class RepositoryContainerRegistryExtensions
    {
        public static IContainerRegistry RegisterAppConfigRepository(this IContainerRegistry container)
        {
            return container.RegisterSingleton<IAppConfigRepository, AppConfigCachedRepository>()
                .RegisterSingleton<AppConfigRepository>()
                .RegisterSingleton<IAppModelVersionUpdater>(a => a.Resolve<AppConfigRepository>());
        }
    }
}
