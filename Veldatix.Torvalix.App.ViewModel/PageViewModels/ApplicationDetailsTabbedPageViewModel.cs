/*
 * Shows one application and its lines as a tabbed detail page, and lets the user post the
 * application to the main replicator. Initialize reads a system id, an optional title and an
 * editable flag from the navigation parameters. It loads the application from the repository,
 * builds the header view model, and builds the lines tab view model for the same id. On phones,
 * setTitle pushes a breadcrumb and stores its id, and OnNavigatedFrom removes that breadcrumb
 * again when the user leaves by back navigation. PostCommand runs postAsync, which asks for
 * confirmation and re-checks the stored status before posting.
 */
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Threading.Tasks;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ApplicationDetailsTabbedPageViewModel : BindableBase, IInitialize, INavigatedAware
    {
        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IApplicationRepository _applicationRepository;
        /// <summary>
        /// Wrapped in Lazy, so the replicator is only resolved the first time postAsync actually
        /// posts.
        /// </summary>
        private readonly Lazy<IAppMainReplicator> _mainReplicator;
        private readonly IApplicationViewModelFactory _applicationViewModelFactory;
        private readonly IApplicationLinesTabViewModelFactory _applicationLinesTabViewModelFactory;
        private readonly IBreadcrumbService _breadcrumbService;

        private string _title;
        private ApplicationViewModel _applicationViewModel;
        private ApplicationLinesTabViewModel _applicationLinesTabViewModel;
        /// <summary>
        /// Set by setTitle and removed in OnNavigatedFrom; on tablets it is never set, and removal
        /// is skipped as well.
        /// </summary>
        private Guid _breadcrumbId;

        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public ApplicationDetailsTabbedPageViewModel(IViewModelEssentials viewModelEssentials,
                                                     INavigationService navigationService,
                                                     IApplicationRepository applicationRepository,
                                                     Lazy<IAppMainReplicator> mainReplicator,
                                                     IApplicationViewModelFactory applicationViewModelFactory,
                                                     IApplicationLinesTabViewModelFactory applicationLinesTabViewModelFactory,
                                                     IBreadcrumbService breadcrumbService)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _applicationRepository = applicationRepository;
            _mainReplicator = mainReplicator;
            _applicationViewModelFactory = applicationViewModelFactory;
            _applicationLinesTabViewModelFactory = applicationLinesTabViewModelFactory;
            _breadcrumbService = breadcrumbService;

            // The command comes from the shared command factory, which wraps the async postAsync.
            PostCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(postAsync);
        }

        public DelegateCommand PostCommand { get; }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public ApplicationViewModel ApplicationViewModel
        {
            get => _applicationViewModel;
            set => SetProperty(ref _applicationViewModel, value);
        }

        public ApplicationLinesTabViewModel ApplicationLinesTabViewModel
        {
            get => _applicationLinesTabViewModel;
            set => SetProperty(ref _applicationLinesTabViewModel, value);
        }

        public void Initialize(INavigationParameters parameters)
        {
            // Any exception in setup goes to the logged runner, so a bad parameter leaves the view
            // models unset rather than crashing navigation.
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without a system id nothing is loaded, not even the title.
                if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                    return;

                if (parameters.ContainsKey(NavigationParameterNameBase.Title))
                    setTitle(parameters.GetValue<string>(NavigationParameterNameBase.Title));

                Guid? systemId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);
                bool isEditable = parameters.GetIsEditable();

                // A stored application keeps the caller's editable flag.
                if (_applicationRepository.TryGetById(systemId, out Application application))
                {
                    ApplicationViewModel = _applicationViewModelFactory.GetApplicationViewModel(application, _navigationService, isEditable);
                }
                else
                {
                    // For an id the repository does not know, a placeholder application with only
                    // that id is used and isEditable is not passed, so the factory's default
                    // applies.
                    ApplicationViewModel = _applicationViewModelFactory.GetApplicationViewModel(new Application { SystemId = systemId }, _navigationService);
                }

                // The lines tab is built from the id alone, so it is created whether or not the
                // application was found.
                ApplicationLinesTabViewModel = _applicationLinesTabViewModelFactory.GetApplicationLinesTabViewModel(_navigationService, systemId, isEditable);
            });
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // On tablets no breadcrumb was pushed in setTitle, so there is nothing to remove.
            if (AppDevice.IsTablet())
                return;

            // Only back navigation pops the breadcrumb; forward navigation to a child page keeps
            // it in the path.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
                _breadcrumbService.Remove(_breadcrumbId);
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        private async Task postAsync()
        {
            // Posting is ignored for read-only applications, before any dialog is shown.
            if (!ApplicationViewModel.IsEditable)
                return;

            bool result = await _essentials.PageDialogService.DisplayAlertAsync(_res.Application, _res.msgDoYouWantToPostTheApplication, _res.Yes, _res.No);

            if (!result)
                return;

            // The application is re-read from the repository, so the status check uses the stored
            // record and not the view model's copy.
            if (!_applicationRepository.TryGetById(ApplicationViewModel.Entity.SystemId, out Application application))
                return;

            // Only Open or InQuotation applications can be posted; any other status returns
            // silently, with no toast.
            if (application.Status != ApplicationStatusType.Open && application.Status != ApplicationStatusType.InQuotation)
                return;

            // The toast is shown right after the post call returns and does not wait for any
            // replication result.
            _mainReplicator.Value.PostApplication(ApplicationViewModel.Entity.SystemId);

            _essentials.NotificationService.ShowToastMessage(_res.msgApplicationIsSent);
        }

        private void setTitle(string title)
        {
            // On tablets the Title stays unset and no breadcrumb id is recorded.
            if (AppDevice.IsTablet())
                return;

            (_breadcrumbId, Title) = _breadcrumbService.PushAndGetPath(GetType().Name, title);
        }
    }
}
