/*
 * Contract for building an element's documents tab view model from a navigation service, a
 * nullable element id and an editability flag.
 */
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface IElementDocumentsTabViewModelFactory
    {
        ElementDocumentsTabViewModel GetDocumentsTabViewModel(INavigationService navigationService, Guid? elementId, bool isEditable);
    }
}
