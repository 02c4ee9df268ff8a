/*
 * Creates the processing errors tab view model from an injected error repository and processing
 * error view model factory, with only the navigation service supplied per call.
 */
using Veldatix.Base.App.ViewModel.Other;
using Prism.Navigation;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModelFactories
{
    public class ProcessingErrorsTabViewModelFactory
        : IProcessingErrorsTabViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IProcessingErrorRepository _processingErrorRepository;
        private readonly IProcessingErrorViewModelFactory _processingErrorViewModelFactory;

        public ProcessingErrorsTabViewModelFactory(IViewModelEssentials viewModelEssentials,
            IProcessingErrorRepository processingErrorRepository,
            IProcessingErrorViewModelFactory processingErrorViewModelFactory)
        {
            _viewModelEssentials = viewModelEssentials;
            _processingErrorRepository = processingErrorRepository;
            _processingErrorViewModelFactory = processingErrorViewModelFactory;
        }

        /// <summary>
        /// Takes no id or editability flag, so this factory does not scope the tab to a plot or
        /// project. Each call still builds a new instance that shares the injected repository and
        /// factory.
        /// </summary>
        public ProcessingErrorsTabViewModel GetProcessingErrorsTabViewModel(INavigationService navigationService)
        {
            return new ProcessingErrorsTabViewModel(_viewModelEssentials, navigationService, _processingErrorRepository, _processingErrorViewModelFactory);
        }
    }
}
