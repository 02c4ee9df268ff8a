/*
 * Builds the extension lines tab view model. Four services and a nested factory for extension line
 * view models are stored once. Each call to GetExtensionLinesTabViewModel passes them, with the
 * navigation service, plot id and edit flag, into a new ExtensionLinesTabViewModel.
 */
using System;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using Veldatix.Base.App.ViewModel.Other;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModelFactories
{
    public class ExtensionLinesTabViewModelFactory : IExtensionLinesTabViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IExtensionLineRepository _extensionLineRepository;
        private readonly IExtensionRepository _extensionRepository;
        private readonly IPlotRepository _plotRepository;
        private readonly IExtensionLineViewModelFactory _extensionLineViewModelFactory;

        public ExtensionLinesTabViewModelFactory(IViewModelEssentials viewModelEssentials, IExtensionLineRepository extensionLineRepository,
                                                 IExtensionRepository extensionRepository, IPlotRepository plotRepository,
                                                 IExtensionLineViewModelFactory extensionLineViewModelFactory)
        {
            _viewModelEssentials = viewModelEssentials;
            _extensionLineRepository = extensionLineRepository;
            _extensionRepository = extensionRepository;
            _plotRepository = plotRepository;
            _extensionLineViewModelFactory = extensionLineViewModelFactory;
        }

        /// <summary>
        /// Creates a new tab on every call, and nothing is retained by the factory. plotId is
        /// forwarded unchanged, including null.
        /// </summary>
        public ExtensionLinesTabViewModel GetExtensionLinesTabViewModel(INavigationService navigationService, Guid? projectId, Guid? plotId, bool isEditable)
        {
            // The nested IExtensionLineViewModelFactory is passed as the single instance held by
            // this factory. Every tab built here therefore shares the same line factory.
            return new ExtensionLinesTabViewModel(_viewModelEssentials, navigationService,
                                                  _extensionLineRepository, _extensionRepository, _plotRepository,
                                                  _extensionLineViewModelFactory,
                                                  plotId, isEditable);
        }
    }
}
