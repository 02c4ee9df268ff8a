/*
 * Drives a project landing page that lists the features available for one project. Initialize
 * loads the project by its SystemId navigation parameter, builds the ProjectViewModel and the
 * feature list, and resets the breadcrumb to this project. OnNavigatedTo rebuilds the features
 * and, on tablets only, subscribes to ProjectFeaturesUpdated until OnNavigatedFrom unsubscribes.
 * On tablets, tapping a feature that has a tablet version publishes TabletGoForwardRequested; any
 * other tap navigates while CanNavigate blocks the command. TitleTablet holds the caption of the
 * feature last opened on a tablet and is used to skip reopening it.
 */
#region <Imports>

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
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
using Veldatix.Torvalix.App.ViewModel.Other;

using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

#endregion

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
	public class ProjectLandingPageViewModel : BindableBase, IInitialize, INavigatedAware
	{
		#region Fields

		/// <summary>
		/// Number of placeholder slots the feature list starts with before a project is loaded.
		/// </summary>
		private const int _maxFeatures = 6;

		private readonly IViewModelEssentials _essentials;
		private readonly INavigationService _navigationService;
		private readonly IProjectRepository _projectRepository;
		private readonly Lazy<IAppMainReplicator> _mainReplicator;
		private readonly IProjectFeatureFactory _projectFeatureFactory;
		private readonly IProjectViewModelFactory _projectViewModelFactory;
		private readonly IBreadcrumbService _breadcrumbService;
		private readonly IEventSubscriber _eventSubscriber;

		private ObservableCollection<ProjectFeatureViewModel> _projectFeatures;

		private ProjectViewModel _projectViewModel;
		private string _titleTablet;

		private readonly EmbeddedResources _res = EmbeddedResources.Instance;

		/// <summary>
		/// Starts true so the feature command is enabled. navigateToFeature sets it false for the
		/// length of a navigation.
		/// </summary>
		private bool _canNavigate = true;

		#endregion

		#region Constructors

		public ProjectLandingPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IProjectRepository projectRepository, Lazy<IAppMainReplicator> mainReplicator, 
			IProjectFeatureFactory projectFeatureFactory, IProjectViewModelFactory projectViewModelFactory, IRefreshServiceFactory refreshServiceFactory, IBreadcrumbService breadcrumbService, 
			IEventSubscriber eventSubscriber)
		{
			_essentials = viewModelEssentials;
			_navigationService = navigationService;
			_projectRepository = projectRepository;
			_mainReplicator = mainReplicator;
			_projectFeatureFactory = projectFeatureFactory;
			_projectViewModelFactory = projectViewModelFactory;
			_breadcrumbService = breadcrumbService;
			_eventSubscriber = eventSubscriber;

			RefreshService = refreshServiceFactory.GetRefreshService(refresh, null, GetType().Name.Replace("ViewModel", ""));
			// ObservesCanExecute ties the command's CanExecute to CanNavigate and re-checks it
			// whenever CanNavigate changes. The user action is logged as "NavigateToFeature:" plus
			// the parameter, so a parameter X is logged as NavigateToFeature:X.
			NavigateToFeatureCommand = new DelegateCommand<string>((uiExp) => { viewModelEssentials.LoggedMethodRunner.ExecuteUserActionAsync(async () => { await navigateToFeature(uiExp); }, "NavigateToFeatureCommand".Replace("Command", "") + ":" + uiExp); }).ObservesCanExecute(() => CanNavigate);
			PostCommand = viewModelEssentials.CommandFactory.CreateCommand(post);
			// Enumerable.Repeat puts the same ProjectFeatureViewModel instance in all six slots.
			// updateFeatures replaces the whole collection once a project is known.
			ProjectFeatures = new ObservableCollection<ProjectFeatureViewModel>(Enumerable.Repeat(new ProjectFeatureViewModel(), _maxFeatures));
		}

		#endregion

		#region Public Properties

		public DelegateCommand<string> NavigateToFeatureCommand { get; set; }
		public DelegateCommand PostCommand { get; }

		public ObservableCollection<ProjectFeatureViewModel> ProjectFeatures
		{
			get => _projectFeatures;
			set => SetProperty(ref _projectFeatures, value);
		}

		public IRefreshService RefreshService { get; }

		public ProjectViewModel ProjectViewModel
		{
			get => _projectViewModel;
			set => SetProperty(ref _projectViewModel, value);
		}

		public string TitleTablet
		{
			get => _titleTablet;
			set => SetProperty(ref _titleTablet, value);
		}

		public bool CanNavigate
		{
			get => _canNavigate;
			set => SetProperty(ref _canNavigate, value);
		}

		#endregion

		#region Public Methods

		public void Initialize(INavigationParameters parameters)
		{
			_essentials.LoggedMethodRunner.TryCatchMethod(() =>
			{
				if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
				{
					return;
				}

				var systemId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId.ToString());
				if (systemId.IsNullOrEmpty())
				{
					return;
				}

				var project = _projectRepository.GetById(systemId);
				ProjectViewModel = _projectViewModelFactory.GetProjectViewModel(project, _navigationService);
				updateFeatures(ProjectViewModel.Entity);

				_breadcrumbService.Clear();
				// The breadcrumb is reset so that this project's number is its only entry, keyed
				// by the page type name.
				_breadcrumbService.Push(GetType().Name, project.No);
			});

			// Runs outside the logged block. On a tablet the first feature is opened at once,
			// unless TitleTablet already equals its caption, which stops a repeated Initialize
			// from opening it again.
			if (AppDevice.IsTablet() && ProjectFeatures.Any())
			{
				var firstFeature = ProjectFeatures.First();
				if (string.Equals(TitleTablet, firstFeature.Caption))
				{
					return;
				}
				firstFeature.Command.Execute(firstFeature.CommandParameter);
				updateTabletTitle(firstFeature.Caption);
			}
		}

		public void OnNavigatedFrom(INavigationParameters parameters)
		{
			// Breadcrumbs are cleared only when leaving by going back. Forward navigation leaves
			// them in place.
			if (parameters.GetNavigationMode() == NavigationMode.Back)
			{
				_breadcrumbService.Clear();
			}
			unsubscribeFromEvents();
		}

		public void OnNavigatedTo(INavigationParameters parameters)
		{
			_essentials.LoggedMethodRunner.TryCatchMethod(() =>
			{
				// Uses the ProjectViewModel set in Initialize, so the features are recomputed each
				// time the page is shown.
				updateFeatures(ProjectViewModel.Entity);
				subscribeToEvents();
			});
		}

		#endregion

		#region Private Methods

		private void updateFeatures(Project project)
		{
			if (project == null)
			{
				return;
			}

			var features = _projectFeatureFactory.GetAvailableProjectFeatures(NavigateToFeatureCommand, project);
			if (AppDevice.IsTablet())
			{
				// Tablets show only enabled features, while phones also list disabled ones.
				features = features.Where(x => x.IsEnabled);
			}
			ProjectFeatures = new ObservableCollection<ProjectFeatureViewModel>(features);
			RaisePropertyChanged(nameof(ProjectFeatures));
		}

		private async Task navigateToFeature(string uiExperience)
		{
			// A tap on an unknown or disabled feature does nothing. On a tablet, so does a tap on
			// the feature whose caption is already the title.
			var projectFeature = ProjectFeatures.FirstOrDefault(pf => pf.CommandParameter == uiExperience && pf.IsEnabled);
			if (projectFeature == null)
			{
				return;
			}
			if (AppDevice.IsTablet() && string.Equals(TitleTablet, projectFeature.Caption))
			{
				return;
			}
			// The project id is passed both as Project and as SystemId, together with the link
			// type and whether the project may be edited.
			var navigationParameters = new NavigationParameters()
				.Add(NavigationParameterName.Project, ProjectViewModel.Entity.SystemId)
				.Add(NavigationParameterName.LinkedToType, LinkedToType.Project)
				.Add(NavigationParameterNameBase.SystemId, ProjectViewModel.Entity.SystemId)
				.Add(NavigationParameterNameBase.IsEditable, ProjectViewModel.IsEditable);

			// On a tablet, features with their own tablet version are announced through the event
			// aggregator instead of page navigation. TitleTablet is not changed in this branch.
			if (AppDevice.IsTablet() && projectFeature.HasTabletVersion)
			{
				var navigationInfo = new NavigationInfo { UiExperience = uiExperience, Parameters = navigationParameters };
				_essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(navigationInfo);
			}
			else
			{
				updateTabletTitle(projectFeature.Caption);
				// Turning CanNavigate off while the navigation is awaited disables the command, so
				// a second tap cannot start another navigation.
				CanNavigate = false;
				await _navigationService.NavigateAsync(uiExperience, navigationParameters);
				CanNavigate = true;
			}
		}

		private async System.Threading.Tasks.Task refresh()
		{
			await _mainReplicator.Value.PullProjectAsync(ProjectViewModel.Entity);

			var project = _projectRepository.GetById(ProjectViewModel.Entity.SystemId);
			ProjectViewModel = _projectViewModelFactory.GetProjectViewModel(project, _navigationService);
			// The feature list is rebuilt from the pulled project as well as the view model.
			updateFeatures(project);
		}

		private void post()
		{
			_mainReplicator.Value.PostProject(ProjectViewModel.Entity.SystemId);
			_essentials.NotificationService.ShowToastMessage(_res.msgAllProjectDataIsSent);
		}

		private void updateTabletTitle(string title)
		{
			if (AppDevice.IsTablet())
			{
				TitleTablet = title;
			}
		}

		private void subscribeToEvents()
		{
			// Only tablets listen for ProjectFeaturesUpdated. Its Project payload is passed
			// straight to updateFeatures.
			if (!AppDevice.IsTablet())
			{
				return;
			}

			_eventSubscriber.SubscribeToEvent<ProjectFeaturesUpdated, Project>(updateFeatures);
		}

		private void unsubscribeFromEvents()
		{
			// Called on every navigation away, including on phones, where no subscription was
			// made.
			_eventSubscriber.UnsubscribeFromEvent<ProjectFeaturesUpdated, Project>();
		}
		#endregion
	}
}
