/*
 * Contract for wrapping a ChecklistCopy in its view model.
 */
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories
{
    public interface IChecklistCopyViewModelFactory
    {
        /// <summary>
        /// The callback takes a nullable DateTime, not a string as in the delivery and element
        /// factories.
        /// </summary>
        ChecklistCopyViewModel GetChecklistCopyViewModel(ChecklistCopy checklistCopy, INavigationService navigationService, bool isEditable, Action<DateTime?> onTabletDetailsNavigated);
    }
}
