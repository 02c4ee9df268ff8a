/*
 * Produces menu item view models, given a navigation command that takes a string argument.
 */
using System.Collections.Generic;
using Prism.Commands;
using Veldatix.Base.App.ViewModel.Other;

namespace Veldatix.Base.App.ViewModel.Interfaces.PageViewModels
{
    public interface IMenuItemFactory
    {
        IEnumerable<MenuItemViewModel> GetAvailableMenuItems(DelegateCommand<string> navigateCommand);
    }
}
