/*
 * Extension lines tree shown as a tab, built from a plot id and editability passed to the
 * constructor. It looks up the plot into the inherited Plot field and builds the tree at once,
 * without waiting for navigation.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ExtensionLinesTabViewModel : ExtensionLinesPageViewModelBase
    {
        public ExtensionLinesTabViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IExtensionLineRepository extensionLineRepository, IExtensionRepository extensionRepository, IPlotRepository plotRepository, IExtensionLineViewModelFactory extensionLineViewModelFactory, Guid? plotId, bool isEditable) : base(viewModelEssentials, navigationService, extensionLineRepository, extensionRepository, extensionLineViewModelFactory)
        {
            plotRepository.TryGetById(plotId, out Plot);
            IsEditable = isEditable;

            // Runs after the plot lookup because the reload reads Plot.SystemId.
            ReloadViewModels();
        }
    }
}
