/*
 * Creates the more-tab view model for a plot. It combines the plot repository, breadcrumb service
 * and feature controller, injected once, with the navigation service and plot id given on each
 * call.
 */
using System;
using Veldatix.Base.App.ViewModel.Other;
using Prism.Navigation;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Service.FeatureToggles;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModelFactories
{
    public class MoreTabViewModelFactory
        : IMoreTabViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IPlotRepository _plotRepository;
        private readonly IBreadcrumbService _breadcrumbService;
        private readonly IAppFeatureController _appFeatureController;

        public MoreTabViewModelFactory(IViewModelEssentials viewModelEssentials,
            IPlotRepository plotRepository,
            IBreadcrumbService breadcrumbService,
            IAppFeatureController appFeatureController
        )
        {
            _viewModelEssentials = viewModelEssentials;
            _plotRepository = plotRepository;
            _breadcrumbService = breadcrumbService;
            _appFeatureController = appFeatureController;
        }

        /// <summary>
        /// Each call returns a new view model. The plotId may be null and, like the navigation
        /// service, is passed through without any check here.
        /// </summary>
        public MoreTabViewModel GetMoreTabViewModel(INavigationService navigationService, Guid? plotId)
        {
            return new MoreTabViewModel(_viewModelEssentials, navigationService, _plotRepository, _breadcrumbService, _appFeatureController, plotId);
        }
    }
}
