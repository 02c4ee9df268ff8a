/*
 * Builds the app's side-menu entries, one for projects and one for settings. Both entries share
 * the navigate command passed in, and each carries a navigation path as its command parameter.
 * Their icons are embedded resources that live in a different assembly from this one. The caller
 * gets the entries sorted by OrderOnScreen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Interfaces.PageViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Prism.Commands;
using Xamarin.Forms;
using Assembly = System.Reflection.Assembly;
using AssemblyName = System.Reflection.AssemblyName;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class MenuItemFactory : IMenuItemFactory
    {
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public IEnumerable<MenuItemViewModel> GetAvailableMenuItems(DelegateCommand<string> navigateCommand)
        {
            var menuItemViewModels = new List<MenuItemViewModel>();
            // Icon resource names begin with the image assembly's simple name, which is the text
            // of FullName before the first comma. For example, a FullName starting
            // "Veldatix.Base.App," gives "Veldatix.Base.App.Images.MenuItems.Overview.png".
            var imageAssembly = Assembly.Load(new AssemblyName("Veldatix.Base.App"));

            menuItemViewModels.Add(new MenuItemViewModel
            {
                AutomationId = "_Projects",
                OrderOnScreen = 10,
                Caption = _res.Projects,
                ImageSource = ImageSource.FromResource($"{imageAssembly.FullName.Split(new [] {','})[0]}.Images.MenuItems.Overview.png", imageAssembly),
                Command = navigateCommand,
                CommandParameter =
                    $"{UiExperienceBase.DetailsNavigation}/{UiExperience.ProjectsPage}"
            });

            menuItemViewModels.Add(new MenuItemViewModel
            {
                AutomationId = "_Settings",
                OrderOnScreen = 20,
                Caption = _res.Settings,
                ImageSource = ImageSource.FromResource($"{imageAssembly.FullName.Split(new [] {','})[0]}.Images.MenuItems.Settings.png", imageAssembly),
                Command = navigateCommand,
                CommandParameter =
                    $"{UiExperienceBase.DetailsNavigation}/{UiExperienceBase.AppSettings}"
            });

            // The order is decided by the OrderOnScreen values, 10 for projects and 20 for
            // settings, not by the order of the Add calls. A new entry takes its place from its
            // own value.
            return menuItemViewModels.OrderBy(x => x.OrderOnScreen);
        }
    }
}
