/*
 * Builds a ProjectViewModel for a given project from the injected shared services and project
 * repository, plus the caller's navigation service and edit flag. No data is read here, and every
 * call constructs a fresh view model.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class ProjectViewModelFactory : IProjectViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IProjectRepository _projectRepository;

        public ProjectViewModelFactory(
            IViewModelEssentials viewModelEssentials,
            IProjectRepository projectRepository)
        {
            _viewModelEssentials = viewModelEssentials;
            _projectRepository = projectRepository;
        }

        /// <summary>
        /// onDetailsNavigated defaults to null and is forwarded as is, so callers that need no
        /// callback can omit it.
        /// </summary>
        public ProjectViewModel GetProjectViewModel(Project project, INavigationService navigationService, bool isEditable, Action onDetailsNavigated = null)
        {
            return new ProjectViewModel(project, _viewModelEssentials, navigationService, _projectRepository, isEditable, onDetailsNavigated);
        }
    }
}
