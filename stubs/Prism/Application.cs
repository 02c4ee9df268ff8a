// Stand-in for Prism (not the library): the application. Its constructor registers Prism's own
// services, then the platform initializer's and the app's types, then calls OnInitialized.
using System.Collections.Generic;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    public abstract class PrismApplicationBase : Application
    {
        private readonly IContainerExtension _containerExtension;

        protected PrismApplicationBase(IPlatformInitializer platformInitializer = null)
        {
            _containerExtension = CreateContainerExtension();
            Prism.Mvvm.ViewModelLocationProvider.SetDefaultViewModelFactory((view, type) => PageNavigationService.CreateViewModel(_containerExtension, view, type));
            RegisterRequiredTypes(_containerExtension);
            platformInitializer?.RegisterTypes(_containerExtension);
            RegisterTypes(_containerExtension);
            _containerExtension.FinalizeExtension();
            NavigationService = new PageNavigationService(_containerExtension, null);
            OnInitialized();
        }

        public new static PrismApplicationBase Current => Application.Current as PrismApplicationBase;

        public IContainerProvider Container => _containerExtension;

        protected INavigationService NavigationService { get; set; }

        /// <summary>Modal pages, over the main page.</summary>
        public List<Page> ModalStack { get; } = new List<Page>();

        /// <summary>Popup pages, over everything else.</summary>
        public List<Page> PopupStack { get; } = new List<Page>();

        protected abstract IContainerExtension CreateContainerExtension();

        /// <summary>
        /// Registers five services, while Prism's own RegisterRequiredTypes also registers module
        /// catalog, module manager and application provider services, which this stub leaves out.
        /// </summary>
        protected virtual void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton(typeof(IEventAggregator), typeof(EventAggregator));
            containerRegistry.RegisterSingleton(typeof(IDeviceService), typeof(DeviceService));
            containerRegistry.RegisterSingleton(typeof(IPageDialogService), typeof(PageDialogService));
            containerRegistry.RegisterSingleton(typeof(IDialogService), typeof(DialogService));
            containerRegistry.Register(typeof(INavigationService), typeof(PageNavigationService));
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}

namespace Prism.DryIoc
{
    using Prism.Ioc;

    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication(IPlatformInitializer platformInitializer = null) : base(platformInitializer)
        {
        }

        protected override IContainerExtension CreateContainerExtension() => new ContainerExtension();
    }
}
