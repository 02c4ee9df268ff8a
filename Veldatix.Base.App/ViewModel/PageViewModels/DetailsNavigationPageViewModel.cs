/*
 * Exposes one command that takes a page name as a string and passes it to Prism navigation.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace Veldatix.Base.App.ViewModel.PageViewModels
{
    public class DetailsNavigationPageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;

        public DelegateCommand<string> NavigateCommand { get; set; }

        public DetailsNavigationPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            NavigateCommand = new DelegateCommand<string>(navigate);
        }

        private void navigate(string name)
        {
            // The returned task is not awaited, so the command returns before navigation finishes.
            _navigationService.NavigateAsync(name);
        }
    }
}
