/*
 * Contract for obtaining a checklist copy line's documents ribbon view model from a navigation
 * service, nullable project and line ids, and an editability flag.
 */
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface IChecklistCopyLineDocumentsRibbonViewModelFactory
    {
        ChecklistCopyLineDocumentsRibbonViewModel GetDocumentsRibbonViewModel(INavigationService navigationService, Guid? projectId, Guid? checklistCopyLineId, bool isEditable);
    }
}
