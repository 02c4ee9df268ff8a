/*
 * Contract for wrapping an ApplicationLine model in its view model.
 */
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories
{
    public interface IApplicationLineViewModelFactory
    {
        /// <summary>
        /// isEditable defaults to false, so callers must pass true to allow edits; amountsOnly has
        /// no default.
        /// </summary>
        ApplicationLineViewModel GetApplicationLineViewModel(ApplicationLine applicationLine, INavigationService navigationService, bool amountsOnly, bool isEditable = false);
    }
}
