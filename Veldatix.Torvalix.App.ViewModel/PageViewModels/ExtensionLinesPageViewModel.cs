/*
 * Page variant of the extension lines overview that gets its plot from navigation. Initialize
 * reads the plot id from SystemId, loads the plot, sets editability and builds the tree.
 */
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ExtensionLinesPageViewModel : ExtensionLinesPageViewModelBase, IInitialize
    {
        private readonly IPlotRepository _plotRepository;

        public ExtensionLinesPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IExtensionLineRepository extensionLineRepository, IExtensionRepository extensionRepository, IPlotRepository plotRepository, IExtensionLineViewModelFactory extensionLineViewModelFactory) : base(viewModelEssentials, navigationService, extensionLineRepository, extensionRepository, extensionLineViewModelFactory)
        {
            _plotRepository = plotRepository;
        }

        public void Initialize(INavigationParameters parameters)
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without a system id no plot is loaded and no tree is built.
                if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                {
                    return;
                }

                var plotId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);

                // Plot must be set before ReloadViewModels, which reads Plot.SystemId.
                Plot = _plotRepository.GetById(plotId);
                // Editability comes from the same navigation parameters as the plot id.
                IsEditable = parameters.GetIsEditable();

                ReloadViewModels();
            });
        }
    }
}
