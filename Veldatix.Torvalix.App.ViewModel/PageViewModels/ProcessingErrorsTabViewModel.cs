/*
 * Lists every stored processing error as a view model. The list is rebuilt at construction and
 * again each time the tab is navigated to. This way, records deleted elsewhere, such as by the
 * details page's resolve, drop out once the tab is shown again.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ProcessingErrorsTabViewModel : INavigationAware
    {
        private readonly INavigationService _navigationService;
        private readonly IProcessingErrorRepository _processingErrorRepository;
        private readonly IProcessingErrorViewModelFactory _processingErrorViewModelFactory;

        public RangeObservableCollection<ProcessingErrorViewModel> ProcessingErrorViewModels { get; } = new RangeObservableCollection<ProcessingErrorViewModel>();

        public ProcessingErrorsTabViewModel(IViewModelEssentials viewModelEssentials,
            INavigationService navigationService, IProcessingErrorRepository processingErrorRepository,
            IProcessingErrorViewModelFactory processingErrorViewModelFactory)
        {
            _navigationService = navigationService;
            _processingErrorRepository = processingErrorRepository;
            _processingErrorViewModelFactory = processingErrorViewModelFactory;
            // Loading in the constructor fills the list before the first navigation event arrives.
            reloadViewModels();
        }
        private void reloadViewModels()
        {
            // No filtering is applied, and the order is whatever the repository returns.
            var tableDatas = _processingErrorRepository.FindAll();
            // The view models are gathered in a local collection first and then handed to
            // ResetCollection in one call, replacing the bound list's whole content.
            var detailsViewModels = new RangeObservableCollection<ProcessingErrorViewModel>();
            foreach (var tableData in tableDatas)
            {
                detailsViewModels.Add(_processingErrorViewModelFactory.GetProcessingErrorViewModel(tableData, _navigationService));
            }
            ProcessingErrorViewModels.ResetCollection(detailsViewModels);
        }
        /// <summary>
        /// Leaving the tab needs no cleanup, because the list is rebuilt on return.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            reloadViewModels();
        }
    }
}
