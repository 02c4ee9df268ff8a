using Prism;
using Veldatix.Base.App.ViewModel.PageViewModels;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Tests
{
    /// <summary>What a user sees of the app, as the example program reads it: the page on top and its view model.</summary>
    internal static class Screen
    {
        /// <summary>The page on top (the top popup, else the top modal page, else the main page down to its current page).</summary>
        public static Page Top(PrismApplicationBase app)
        {
            var page = app.PopupStack.LastOrDefault() ?? app.ModalStack.LastOrDefault() ?? app.MainPage;
            // Flyout details and navigation pages can nest, so the loop keeps descending until it
            // reaches a page that is neither.
            while (page is FlyoutPage { Detail: not null } or NavigationPage { CurrentPage: not null })
            {
                page = page is FlyoutPage flyout ? flyout.Detail : ((NavigationPage)page).CurrentPage;
            }

            return page;
        }

        /// <summary>The view model of the page on top, once navigation has brought a page with a TViewModel there.</summary>
        public static TViewModel Shows<TViewModel>(PrismApplicationBase app)
        {
            TViewModel viewModel = default;
            // The assignment inside the condition keeps the view model that satisfied it, so the
            // method returns the page found when the wait ended.
            WaitUntil(() => Top(app)?.BindingContext is TViewModel shown && (viewModel = shown) != null, $"a page with a {typeof(TViewModel).Name}");
            return viewModel;
        }

        /// <summary>Taps the Projects menu item, the project and the tile, as a user does.</summary>
        public static void OpenTile(PrismApplicationBase app, string projectNo, string tile)
        {
            // This takes the first menu item as the Projects item.
            var menuItem = ((MainPageViewModel)app.MainPage.BindingContext).MenuItems.First();
            menuItem.Command.Execute(menuItem.CommandParameter);
            // Single throws unless exactly one listed project has this number.
            Shows<ProjectsPageViewModel>(app).ProjectViewModels.Single(x => x.Entity.No == projectNo).NavigateToDetailsCommand.Execute();
            var feature = Shows<ProjectLandingPageViewModel>(app).ProjectFeatures.Single(x => x.CommandParameter == tile);
            feature.Command.Execute(feature.CommandParameter);
        }

        /// <summary>Waits as a user reads the first page: the start's login check, on another thread, ends (the app's startup
        /// issues are not kept for two threads at once).</summary>
        public static void LetStartSettle() => Thread.Sleep(1000);

        /// <summary>Waits, as a user waits for the screen, until what the app shows meets the condition.</summary>
        public static void WaitUntil(Func<bool> condition, string what = "what the test waits for")
        {
            // 60 tries at 250 ms apart wait about 15 seconds before giving up.
            for (var i = 0; i < 60; i++)
            {
                if (condition())
                {
                    return;
                }

                Thread.Sleep(250);
            }

            throw new TimeoutException($"The app does not show {what}.");
        }
    }
}
