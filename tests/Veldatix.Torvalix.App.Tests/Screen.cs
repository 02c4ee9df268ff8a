using Prism;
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
            while (page is FlyoutPage { Detail: not null } or NavigationPage { CurrentPage: not null })
            {
                page = page is FlyoutPage flyout ? flyout.Detail : ((NavigationPage)page).CurrentPage;
            }

            return page;
        }

        /// <summary>The view model of the page on top, once navigation has brought a page with a TViewModel there.</summary>
        public static TViewModel Shows<TViewModel>(PrismApplicationBase app)
        {
            for (var i = 0; i < 60; i++)
            {
                if (Top(app)?.BindingContext is TViewModel viewModel)
                {
                    return viewModel;
                }

                Thread.Sleep(250);
            }

            throw new TimeoutException($"The app does not show a page with a {typeof(TViewModel).Name}.");
        }
    }
}
