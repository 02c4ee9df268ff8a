/*
 * Backs a project details page: Initialize takes the project's SystemId from the navigation
 * parameters, loads the project from the repository and wraps it in a ProjectViewModel built by
 * the factory. The refresh service pulls the project through the main replicator, then rebuilds
 * the view model from the repository copy. PostCommand sends the project's data and shows a toast.
 * While the page is visible it listens for ProjectUpdated and copies the stored LastSentOn onto
 * the bound entity. Refresh and post read ProjectViewModel.Entity without a null check, so they
 * rely on Initialize having loaded a project.
 */
#region <Imports>

using System;

using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;

using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

#endregion

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ProjectDetailsPageViewModel : BindableBase, IPageAppearanceAware, IInitialize
    {
        #region Fields

        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IProjectRepository _projectRepository;
        /// <summary>
        /// Lazy, so the replicator is only created the first time refresh or post reads Value, not
        /// when the page is constructed.
        /// </summary>
        private readonly Lazy<IAppMainReplicator> _mainReplicator;
        private readonly IProjectViewModelFactory _projectViewModelFactory;
        private readonly IEventSubscriber _eventSubscriber;

        /// <summary>
        /// Null until Initialize loads a project.
        /// </summary>
        private ProjectViewModel _projectViewModel;

        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        #endregion

        #region Constructors

        public ProjectDetailsPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IProjectRepository projectRepository, 
            Lazy<IAppMainReplicator> mainReplicator, IProjectViewModelFactory projectViewModelFactory, IRefreshServiceFactory refreshServiceFactory, IEventSubscriber eventSubscriber)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _projectRepository = projectRepository;
            _mainReplicator = mainReplicator;
            _projectViewModelFactory = projectViewModelFactory;
            _eventSubscriber = eventSubscriber;

            PostCommand = viewModelEssentials.CommandFactory.CreateCommand(post);
            // The refresh name is the type name without "ViewModel", e.g.
            // ProjectDetailsPageViewModel gives ProjectDetailsPage.
            RefreshService = refreshServiceFactory.GetRefreshService(refresh, null, GetType().Name.Replace("ViewModel", ""));
        }

        #endregion

        #region Public Properties

        public DelegateCommand PostCommand { get; }
        public IRefreshService RefreshService { get; }

        public ProjectViewModel ProjectViewModel
        {
            get => _projectViewModel;
            set => SetProperty(ref _projectViewModel, value);
        }

        #endregion

        #region Public Methods

        public void Initialize(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // A missing key, or a value the IsNullOrEmpty extension rejects, leaves
                // ProjectViewModel unchanged instead of failing.
                if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                {
                    return;
                }

                var projectId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);
                if (projectId.IsNullOrEmpty())
                {
                    return;
                }

                var project = _projectRepository.GetById(projectId);
                ProjectViewModel = _projectViewModelFactory.GetProjectViewModel(project, _navigationService);
            });
        }

        public void OnPageAppearing()
        {
            subscribeToEvents();
        }

        public void OnPageDisappearing()
        {
            unsubscribeFromEvents();
        }

        #endregion

        #region Private Methods

        private async System.Threading.Tasks.Task refresh()
        {
	        // Pull first, then re-read. Assigning the rebuilt view model through SetProperty
	        // replaces the bound instance and raises PropertyChanged, so bindings see the pulled
	        // data.
	        await _mainReplicator.Value.PullProjectAsync(ProjectViewModel.Entity);

	        var project = _projectRepository.GetById(ProjectViewModel.Entity.SystemId);
	        ProjectViewModel = _projectViewModelFactory.GetProjectViewModel(project, _navigationService);
        }

        private void post()
        {
	        _mainReplicator.Value.PostProject(ProjectViewModel.Entity.SystemId);
	        _essentials.NotificationService.ShowToastMessage(_res.msgAllProjectDataIsSent);
        }

        /// <summary>
        /// Handler for ProjectUpdated. It can run before any project is loaded, hence the null
        /// check.
        /// </summary>
        private void refreshLastSentOn()
        {
	        if (ProjectViewModel == null)
	        {
		        return;
	        }

	        // Only LastSentOn is copied onto the existing entity, and the rest of the bound view
	        // model is left as it is. If the project is no longer found, nothing changes.
	        if (_projectRepository.TryGetById(ProjectViewModel.Entity.SystemId, out var project))
	        {
		        ProjectViewModel.Entity.LastSentOn = project.LastSentOn;
	        }
        }

        private void subscribeToEvents()
        {
	        _eventSubscriber.SubscribeToEvent<ProjectUpdated>(refreshLastSentOn);
        }

        private void unsubscribeFromEvents()
        {
	        // Undoes the subscription made in OnPageAppearing, so the handler stops when the page
	        // disappears.
	        _eventSubscriber.UnsubscribeFromEvent<ProjectUpdated>();
        }

        #endregion
    }
}
