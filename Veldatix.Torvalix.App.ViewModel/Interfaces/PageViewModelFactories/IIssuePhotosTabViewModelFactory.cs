/*
 * Contract for building an issue photos tab view model from nullable project and issue ids plus an
 * editability flag.
 */
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface IIssuePhotosTabViewModelFactory
    {
        IssuePhotosTabViewModel GetIssuePhotosTabViewModel(INavigationService navigationService, Guid? projectId, Guid? issueId, bool isEditable);
    }
}
