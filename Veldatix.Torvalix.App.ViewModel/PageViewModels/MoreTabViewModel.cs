/*
 * Backs the "more" tab of a single plot, with commands that open either the plot's documents page
 * or its comments page. The constructor looks up the plot once, and both commands can run only if
 * that lookup found it. Each navigation builds parameters from the stored plot. On tablets it
 * publishes TabletGoForwardRequested through the event aggregator, and on other devices it uses
 * the Prism navigation service. CommentsEnabled comes from feature toggles and is fixed at
 * construction.
 */
using System;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.Shared.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Torvalix.App.Service.FeatureToggles;
using Veldatix.Torvalix.App.Service.Other;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class MoreTabViewModel : BindableBase
    {
        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IBreadcrumbService _breadcrumbService;
        /// <summary>
        /// Filled by TryGetById's out parameter. The navigate methods dereference it, so they rely
        /// on the commands' can-execute check, which requires that lookup to have succeeded.
        /// </summary>
        private readonly Model.Models.Plot _plot;
        private bool _commentsEnabled;

        public MoreTabViewModel(IViewModelEssentials viewModelEssentials,
            INavigationService navigationService,
            IPlotRepository plotRepository,
            IBreadcrumbService breadcrumbService,
            IAppFeatureController appFeatureController,
            Guid? plotId)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _breadcrumbService = breadcrumbService;

            // The lambdas below capture this local. Its value is fixed here and never
            // re-evaluated, so the commands stay disabled if the plot was missing at construction.
            var isEnabled = plotRepository.TryGetById(plotId, out _plot);

            // Either feature turns comments on, and only having neither turns them off.
            CommentsEnabled = appFeatureController.IsSettlementQuantitiesAvailable() ||
                              appFeatureController.IsExtensionsAvailable();

            NavigateToDocumentsCommand = viewModelEssentials.CommandFactory.CreateCommand(navigateToDocuments, () => isEnabled);
            NavigateToCommentsCommand = viewModelEssentials.CommandFactory.CreateCommand(navigateToComments, () => isEnabled);
        }

        public DelegateCommand NavigateToDocumentsCommand { get; }

        public DelegateCommand NavigateToCommentsCommand { get; }

        public bool CommentsEnabled
        {
            get => _commentsEnabled;
            private set => SetProperty(ref _commentsEnabled, value);
        }

        private void navigateToDocuments()
        {
            // The page is editable only when the plot's MaintenanceAndRenovationStatus is Yes. Any
            // other value yields false.
            var navigationParameters = new NavigationParameters()
                .Add(NavigationParameterName.Project, _plot.ProjectId)
                .Add(NavigationParameterNameBase.SystemId, _plot.SystemId)
                .Add(NavigationParameterNameBase.IsEditable, _plot.MaintenanceAndRenovationStatus == MaintenanceAndRenovationStatusType.Yes);

            if (AppDevice.IsTablet())
            {
                var navigationInfo = new NavigationInfo { UiExperience = UiExperience.PlotDocumentsPage.ToString(), Parameters = navigationParameters };
                _essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(navigationInfo);
            }
            else
            {
                // The returned task is not awaited, so any navigation failure is not observed
                // here.
                _navigationService.NavigateAsync(UiExperience.PlotDocumentsPage.ToString(), navigationParameters);
            }
        }

        private void navigateToComments()
        {
            // The current breadcrumb path goes to the comments page as its Title parameter.
            // PlotCommentsPageViewModel.Initialize reads that parameter back. Unlike the documents
            // call, no project id is sent.
            var path = _breadcrumbService.GetPath();

            var navigationParameters = new NavigationParameters()
                .Add(NavigationParameterNameBase.Title, path)
                .Add(NavigationParameterNameBase.SystemId, _plot.SystemId)
                .Add(NavigationParameterNameBase.IsEditable, _plot.MaintenanceAndRenovationStatus == MaintenanceAndRenovationStatusType.Yes);

            if (AppDevice.IsTablet())
            {
                var navigationInfo = new NavigationInfo { UiExperience = UiExperience.PlotCommentsPage.ToString(), Parameters = navigationParameters };
                _essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(navigationInfo);
            }
            else
            {
                _navigationService.NavigateAsync(UiExperience.PlotCommentsPage.ToString(), navigationParameters);
            }
        }
    }
}
