/*
 * Contract for building an extension lines tab view model scoped by nullable project and plot ids,
 * with an editability flag.
 */
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface IExtensionLinesTabViewModelFactory
    {
        ExtensionLinesTabViewModel GetExtensionLinesTabViewModel(INavigationService navigationService, Guid? projectId, Guid? plotId, bool isEditable);
    }
}
