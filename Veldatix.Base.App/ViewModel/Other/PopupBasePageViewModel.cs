/*
 * Serves as the base for popup page view models, keeping the shared essentials and navigation
 * service and offering a back command that calls GoBackAsync through the logged method runner.
 */
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace Veldatix.Base.App.ViewModel.Other
{
    public abstract class PopupBasePageViewModel : BindableBase
    {
        protected PopupBasePageViewModel(IViewModelEssentials essentials, INavigationService navigationService)
        {
            Essentials = essentials;
            NavigationService = navigationService;
            // The command is created once here; subclasses may replace it since it has a public
            // setter.
            NavigateBackCommand = new DelegateCommand(navigateBack);
        }
        public DelegateCommand NavigateBackCommand { get; set; }
        protected IViewModelEssentials Essentials { get; }
        protected INavigationService NavigationService { get; }


        private void navigateBack()
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() => NavigationService.GoBackAsync());
        }

        public abstract string Title { get; }
    }
}
