/*
 * Contract for building an extension line's documents ribbon view model from a navigation service,
 * nullable project and line ids, and an editability flag.
 */
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface IExtensionLineDocumentsRibbonViewModelFactory
    {
        ExtensionLineDocumentsRibbonViewModel GetDocumentsRibbonViewModel(INavigationService navigationService, Guid? projectId, Guid? extensionLineId, bool isEditable);
    }
}
