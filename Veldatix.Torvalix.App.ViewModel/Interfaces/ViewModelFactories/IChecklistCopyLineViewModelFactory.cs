/*
 * Contract for wrapping a ChecklistCopyLine in its view model, offered in a lightweight and a full
 * form.
 */
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories
{
    public interface IChecklistCopyLineViewModelFactory
    {
        /// <summary>
        /// Same parameters and return type as the full method below, so the compiler cannot catch a
        /// call to the wrong one.
        /// </summary>
        ChecklistCopyLineViewModel GetLightweightChecklistCopyLineViewModel(ChecklistCopyLine checklistCopyLine, INavigationService navigationService, IChecklistDependencyMgt checklistDependencyMgt, Guid? projectId, bool isEditable);
        ChecklistCopyLineViewModel GetChecklistCopyLineViewModel(ChecklistCopyLine checklistCopyLine, INavigationService navigationService, IChecklistDependencyMgt checklistDependencyMgt, Guid? projectId, bool isEditable);
    }
}
