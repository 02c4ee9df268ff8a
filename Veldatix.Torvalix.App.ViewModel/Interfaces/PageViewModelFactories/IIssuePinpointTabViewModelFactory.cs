/*
 * Contract for building an issue pinpoint tab view model.
 */
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface IIssuePinpointTabViewModelFactory
    {
        /// <summary>
        /// Project id comes before issue id, the reverse of the details tab factory; both are
        /// Guid?, so a swap still compiles.
        /// </summary>
        IssuePinpointTabViewModel GetIssuePinpointTabViewModel(INavigationService navigationService, Guid? projectId, Guid? issueId);
    }
}
