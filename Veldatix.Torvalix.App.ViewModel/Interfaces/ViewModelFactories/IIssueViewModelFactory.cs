/*
 * Contract for wrapping an Issue in its view model.
 */
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories
{
    public interface IIssueViewModelFactory
    {
        /// <summary>
        /// isEditable is required, while both callbacks default to null; the tablet callback takes
        /// a nullable DateTime.
        /// </summary>
        IssueViewModel GetIssueViewModel(Issue issue, INavigationService navigationService, bool isEditable, Action<int?> onAfterDeleteAction = null, Action<DateTime?> onTabletDetailsNavigated = null);
    }
}
