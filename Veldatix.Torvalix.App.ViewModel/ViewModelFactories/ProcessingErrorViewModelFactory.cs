/*
 * Creates a ProcessingErrorViewModel for one processing error. It combines the caller's error and
 * navigation service with the shared view-model services and the processing-error repository
 * injected here. Nothing is loaded or computed.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
  public class ProcessingErrorViewModelFactory : IProcessingErrorViewModelFactory
  {
    private readonly IViewModelEssentials _viewModelEssentials;
    private readonly IProcessingErrorRepository _processingErrorRepository;

    public ProcessingErrorViewModelFactory(
    IViewModelEssentials viewModelEssentials,
    IProcessingErrorRepository processingErrorRepository)
    {
      _viewModelEssentials = viewModelEssentials;
      _processingErrorRepository = processingErrorRepository;
    }

    /// <summary>
    /// A new view model is built on every call, so two calls for the same error return separate
    /// objects.
    /// </summary>
    public ProcessingErrorViewModel GetProcessingErrorViewModel(ProcessingError processingError, INavigationService navigationService)
    {
      return new ProcessingErrorViewModel(processingError, _viewModelEssentials, navigationService, _processingErrorRepository);
    }
  }
}
