/*
 * Contract for building the processing errors tab view model; it needs only a navigation service,
 * with no id or flag.
 */
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface IProcessingErrorsTabViewModelFactory
    {
        ProcessingErrorsTabViewModel GetProcessingErrorsTabViewModel(INavigationService navigationService);
    }
}
