/*
 * Contract for building extension line view models: a flat one, a tree node, and a tree container
 * made without arguments.
 */
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Other;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories
{
    public interface IExtensionLineViewModelFactory
    {
        ExtensionLineViewModel GetExtensionLineViewModel(ExtensionLine extensionLine, 
            INavigationService navigationService, MaintenanceAndRenovationPhaseType maintenanceAndRenovationPhase, bool isEditable);

        /// <summary>
        /// Same parameters as the flat method, including the maintenance and renovation phase, but
        /// returns a tree node view model.
        /// </summary>
        ExtensionLineTreeNodeViewModel GetExtensionLineTreeNodeViewModel(ExtensionLine extensionLine, 
            INavigationService navigationService, MaintenanceAndRenovationPhaseType maintenanceAndRenovationPhase, bool isEditable);

        /// <summary>
        /// Takes no arguments, unlike the other two methods, so nothing about a particular line
        /// reaches the tree through this call.
        /// </summary>
        ExtensionLineTreeViewModel GetExtensionLineTreeViewModel();
    }
}
