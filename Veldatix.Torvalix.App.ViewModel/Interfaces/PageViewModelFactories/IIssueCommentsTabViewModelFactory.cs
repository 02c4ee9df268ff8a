/*
 * Contract for building an issue's comments tab view model from a nullable issue id and an
 * editability flag.
 */
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface IIssueCommentsTabViewModelFactory
    {
        IssueCommentsTabViewModel GetCommentsTabViewModel(Guid? issueId, bool isEditable);
    }
}
