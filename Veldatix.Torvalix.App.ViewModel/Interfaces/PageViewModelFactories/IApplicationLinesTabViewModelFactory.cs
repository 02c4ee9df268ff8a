/*
 * Creates the application lines tab view model for a given navigation service, application id and
 * edit flag.
 */
using System;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface IApplicationLinesTabViewModelFactory
    {
        ApplicationLinesTabViewModel GetApplicationLinesTabViewModel(INavigationService navigationService, Guid? applicationId, bool isEditable);
    }
}
