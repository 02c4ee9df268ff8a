/*
 * Contract for wrapping an Application model in its view model.
 */
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories
{
    public interface IApplicationViewModelFactory
    {
        /// <summary>
        /// isEditable defaults to false and onDetailsNavigated to null, so both editing and the
        /// callback are opt-in.
        /// </summary>
        ApplicationViewModel GetApplicationViewModel(Application application, INavigationService navigationService,  bool isEditable = false, Action<string> onDetailsNavigated = null);
    }
}
