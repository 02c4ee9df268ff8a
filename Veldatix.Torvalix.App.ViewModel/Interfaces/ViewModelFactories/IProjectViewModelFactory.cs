/*
 * Contract for wrapping a Project in its view model.
 */
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories
{
    public interface IProjectViewModelFactory
    {
        /// <summary>
        /// Unlike the other factories here that give isEditable a default, this one defaults it to
        /// true; the details callback takes no argument.
        /// </summary>
        ProjectViewModel GetProjectViewModel(Project project, INavigationService navigationService, bool isEditable = true, Action onDetailsNavigated = null);
    }
}
