/*
 * Drives the main menu page. Menu items come from the factory and are wired to NavigateCommand,
 * which logs each tap as a user action and then navigates to the item's path. Startup warnings
 * that can be dismissed are shown as alerts when the page appears or a deep link arrives, and are
 * then cleared. A deep link has this page's own path prefix stripped off before the rest is
 * navigated to.
 */
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Interfaces.PageViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.Generic;

namespace Veldatix.Base.App.ViewModel.PageViewModels
{
    public class MainPageViewModel : BindableBase, IPageAppearanceAware, IStartupProcessAware
    {
        private readonly IMenuItemFactory _menuItemFactory;
        private readonly INavigationService _navigationService;
        private readonly IStartupIssues _startupIssues;
        private readonly IViewModelEssentials _essentials;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        /// <summary>
        /// Prefix for this page inside a deep link, removed in PostProcessParams so that only the
        /// target below the main page remains.
        /// </summary>
        private readonly string _thisExperience = $"{UiExperienceBase.MainPage}/";
        private ILogin _login;

        public MainPageViewModel(IViewModelEssentials essentials, INavigationService navigationService, IMenuItemFactory menuItemFactory, ILogin login, IStartupIssues startupIssues)
        {
            _essentials = essentials;
            _login = login;
            _startupIssues = startupIssues;
            _navigationService = navigationService;
            _menuItemFactory = menuItemFactory;
            NavigateCommand = new DelegateCommand<string>(loggedNavigateToMenuItem);
            NavigateToLoginCommand = essentials.CommandFactory.CreateCommand(navigateToLogin);
        }

        private void loggedNavigateToMenuItem(string s)
        {
            // The log label uses the last path segment. "Nav/Orders" gives "Orders", a path with
            // no slash is used whole, and a path ending in "/" such as "Nav/" is also kept whole.
            var lastSlbIndex = s.LastIndexOf("/", StringComparison.Ordinal);
            var item = lastSlbIndex == -1 ? s : s.EndsWith("/") ? s : s.Substring(lastSlbIndex + 1);
            // Builds a label such as "MainPage.MenuItem.Orders" by stripping "ViewModel" from the
            // class name.
            var callStack = $"{nameof(MainPageViewModel).Replace("ViewModel", "")}.MenuItem.{item}";
            _essentials.LoggedMethodRunner.ExecuteUserAction(() => navigate(s), callStack);
        }

        public ILogin Login
        {
            get => _login;
            set => SetProperty(ref _login, value);
        }

        /// <summary>
        /// The factory is called on every read, so each binding refresh builds a new list of items.
        /// </summary>
        public IEnumerable<MenuItemViewModel> MenuItems => _menuItemFactory.GetAvailableMenuItems(NavigateCommand);

        public DelegateCommand<string> NavigateCommand { get; }

        public DelegateCommand NavigateToLoginCommand { get; }

        private void showNotifications()
        {
            // The alerts are started without being awaited. The list is then cleared so the same
            // warnings do not come back on the next appearance.
            _startupIssues.DismissableIssues.ForEach(i => _essentials.PageDialogService.DisplayAlertAsync(_res.Warning, i.Value, _res.OK));
            _startupIssues.ClearDismissable();
        }

        public void OnPageAppearing()
        {
            showNotifications();
        }

        public void OnPageDisappearing()
        {
        }

        public void PostProcessParams(string deeplink)
        {
            showNotifications();
            // Every occurrence of the prefix is removed. For example, a link made of the prefix
            // followed by "Orders" leaves just "Orders" to navigate to.
            var path = deeplink.Replace(_thisExperience, "");
            navigate(path);
        }

        private void navigate(string name)
        {
            _navigationService.NavigateAsync(name);
        }

        private void navigateToLogin()
        {
            // The login page is reached through the details navigation page rather than pushed on
            // its own.
            _navigationService.NavigateAsync($"{UiExperienceBase.DetailsNavigation}/{UiExperienceBase.Login}");
        }
    }
}
