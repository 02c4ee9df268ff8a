/*
 * Creates the checklist copies tab view model from the project, what the checklist is linked to,
 * the signer with their email, and an edit flag.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface IChecklistCopiesTabViewModelFactory
    {
        ChecklistCopiesTabViewModel GetChecklistCopiesTabViewModel(INavigationService navigationService, Guid? projectId, LinkedToType linkedToType, Guid? linkedToId, string signer, string emailSigner, bool isEditable);
    }
}
