/*
 * Contract for wrapping a base Document model in a TorvalixDocumentViewModel scoped by a nullable
 * project id.
 */
using Veldatix.Base.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Prism.Navigation;
using System;
using System.Threading.Tasks;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories
{
    public interface ITorvalixDocumentViewModelFactory
    {
        /// <summary>
        /// Every parameter after projectId is optional; the details action is asynchronous,
        /// returning a Task for a nullable Guid.
        /// </summary>
        TorvalixDocumentViewModel GetDocumentViewModel(Document document, INavigationService navigationService, Guid? projectId, bool isEditable = false, Action<int?> onAfterDeleteAction = null, Func<Guid?, Task> navigateToDetailsAction = null);
    }
}
