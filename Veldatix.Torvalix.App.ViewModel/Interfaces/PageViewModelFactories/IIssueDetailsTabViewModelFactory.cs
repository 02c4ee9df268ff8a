/*
 * Contract for building an issue details tab view model from a navigation service, nullable issue
 * and project ids, and an editability flag.
 */
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface IIssueDetailsTabViewModelFactory
    {
        IssueDetailsTabViewModel GetIssueDetailsTabViewModel(INavigationService navigationService, Guid? issueId, Guid? projectId, bool isEditable);
    }
}
