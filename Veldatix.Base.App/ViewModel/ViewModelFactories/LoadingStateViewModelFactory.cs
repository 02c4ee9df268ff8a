/*
 * Creates a new LoadingStateViewModel for each request. It passes in the preferences store, an
 * optional page name, and whether the app runs on the UWP platform as reported by the device
 * service.
 */
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Base.App.ViewModel.Other;
using Prism.Services;
using Xamarin.Essentials.Interfaces;

// ReSharper disable CheckNamespace
namespace Veldatix.Base.App.ViewModel.ViewModelFactories
// ReSharper restore CheckNamespace
{
    public class LoadingStateViewModelFactory : ILoadingStateViewModelFactory
    {
        private readonly IDeviceService _deviceService;
        private readonly IPreferences _preferences;

        public LoadingStateViewModelFactory(IDeviceService deviceService, IPreferences preferences)
        {
            _deviceService = deviceService;
            _preferences = preferences;
        }

        public ILoadingStateViewModel GetLoadingStateViewModel(string pageName = null)
        {
            // An ordinal, case-sensitive comparison; any other platform string gives false.
            var isUwp = _deviceService.DeviceRuntimePlatform == "UWP";
            return new LoadingStateViewModel(_preferences, isUwp, pageName);
        }
    }
}
