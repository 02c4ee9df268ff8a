using Veldatix.Base.App.Bootstrappers;
using Prism.Ioc;

namespace Veldatix.Torvalix.App.Bootstrappers
{
    /// <summary>
    /// Registers the app in the container: the types of the base and of this app, the pages to navigate to,
    /// and the convention that finds the view model of a view.
    /// </summary>
    public class Bootstrapper
    {
        private readonly IContainerRegistry _containerRegistry;

        public Bootstrapper(IContainerRegistry containerRegistry)
        {
            _containerRegistry = containerRegistry;
        }

        /// <summary>
        /// VmLocator.RegisterViewModelTypes takes no registry, so it works outside
        /// _containerRegistry. It runs last, after both registrars.
        /// </summary>
        public void Execute()
        {
            new TypesRegistrar(_containerRegistry).RegisterTypes();
            new NavigationTypesRegistrar(_containerRegistry).RegisterTypes();
            VmLocator.RegisterViewModelTypes();
        }
    }
}
