/*
 * Shows a single application line as a tabbed detail page. Initialize takes the line's system id
 * and an optional title from the navigation parameters and loads the line. It then loads the
 * line's parent application, whose AmountsOnly flag shapes the line view model. setTitle pushes a
 * breadcrumb on every device, and OnNavigatedFrom removes it when the user leaves by back
 * navigation.
 */
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Mvvm;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ApplicationLineDetailsTabbedPageViewModel : BindableBase, IInitialize, INavigatedAware
    {
        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IApplicationRepository _applicationRepository;
        private readonly IApplicationLineRepository _applicationLineRepository;
        private readonly IApplicationLineViewModelFactory _applicationLineViewModelFactory;
        private readonly IBreadcrumbService _breadcrumbService;
        private string _title;
        private ApplicationLineViewModel _applicationLineViewModel;
        /// <summary>
        /// Holds the id returned when the title was pushed, so that entry can be removed later.
        /// </summary>
        private Guid _breadcrumbId;

        public ApplicationLineDetailsTabbedPageViewModel(IViewModelEssentials viewModelEssentials,
                                                         INavigationService navigationService,
                                                         IApplicationRepository applicationRepository,
                                                         IApplicationLineRepository applicationLineRepository,
                                                         IApplicationLineViewModelFactory applicationLineViewModelFactory,
                                                         IBreadcrumbService breadcrumbService)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _applicationRepository = applicationRepository;
            _applicationLineRepository = applicationLineRepository;
            _applicationLineViewModelFactory = applicationLineViewModelFactory;
            _breadcrumbService = breadcrumbService;
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public ApplicationLineViewModel ApplicationLineViewModel
        {
            get => _applicationLineViewModel;
            set => SetProperty(ref _applicationLineViewModel, value);
        }

        public void Initialize(INavigationParameters parameters)
        {
            // Exceptions are logged by the runner, so a failed lookup leaves
            // ApplicationLineViewModel null instead of crashing navigation.
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without a system id, neither the title nor the line is set.
                if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                    return;

                // The title is pushed before the line lookup, so the breadcrumb exists even when
                // the line is not found.
                if (parameters.ContainsKey(NavigationParameterNameBase.Title))
                    setTitle(parameters.GetValue<string>(NavigationParameterNameBase.Title));

                Guid? systemId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);

                // An unknown line id leaves the view model unset.
                if (!_applicationLineRepository.TryGetById(systemId, out Model.Models.ApplicationLine applicationLine))
                    return;

                // The parent is fetched with GetById rather than TryGetById; any exception it
                // raises is caught and logged by the surrounding runner.
                var application = _applicationRepository.GetById(applicationLine.ApplicationId);

                // AmountsOnly comes from the parent application, not from the line.
                ApplicationLineViewModel = _applicationLineViewModelFactory.GetApplicationLineViewModel(applicationLine, _navigationService, application.AmountsOnly);
            });
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Only back navigation removes the breadcrumb; unlike the application page, there is
            // no tablet check here, matching setTitle.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
                _breadcrumbService.Remove(_breadcrumbId);
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Stores both the breadcrumb id and the full path text that PushAndGetPath returns as the
        /// title.
        /// </summary>
        private void setTitle(string title) => (_breadcrumbId, Title) = _breadcrumbService.PushAndGetPath(GetType().Name, title);
    }
}
