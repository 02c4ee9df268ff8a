/*
 * Wraps a processing error entity for list display, passing only the repository and the details
 * page key to the base class; unlike the sibling view models here it is neither comparable nor
 * selectable.
 */
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Other;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class ProcessingErrorViewModel : EntityViewModelBase<ProcessingError>
    {
        public ProcessingErrorViewModel(ProcessingError entity, IViewModelEssentials viewModelEssentials, INavigationService navigationService, IProcessingErrorRepository processingErrorRepository) : base(entity, viewModelEssentials, navigationService, processingErrorRepository, UiExperience.ProcessingErrorDetailsPage.ToString())
        {
        }
    }
}
