// Stand-in for Prism (not the library): page navigation. Pages are registered by name with their
// view model; a navigation creates the page and its view model (with an INavigationService bound to
// that page), puts it where Prism would (main page, flyout detail, navigation page stack, modal or
// popup stack) and calls IInitialize, OnNavigatedFrom and OnNavigatedTo on pages and view models in
// Prism's order, with the parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Ioc;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    public class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }

        public Exception Exception { get; set; }
    }

    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware
    {
    }

    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name);

        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);

        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated);

        Task<INavigationResult> NavigateAsync(Uri uri);

        Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters);

        Task<INavigationResult> GoBackAsync();

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters, bool? useModalNavigation, bool animated);
    }

    /// <summary>The pages registered for navigation, by name (their view models, by view, are the locator's).</summary>
    public static class PageNavigationRegistry
    {
        private static readonly Dictionary<string, Type> _pages = new Dictionary<string, Type>();

        public static void Register(string name, Type view)
        {
            lock (_pages)
            {
                _pages[name] = view;
            }
        }

        public static Type Get(string name)
        {
            lock (_pages)
            {
                return _pages.TryGetValue(name, out var page)
                    ? page
                    : throw new KeyNotFoundException($"No page is registered for navigation under the name '{name}'.");
            }
        }
    }

    public class PageNavigationService : INavigationService
    {
        private const string RemovePageSegment = "..";
        private readonly IContainerProvider _container;
        private readonly Page _page;

        public PageNavigationService(IContainerProvider container) : this(container, null)
        {
        }

        internal PageNavigationService(IContainerProvider container, Page page)
        {
            _container = container;
            _page = page;
        }

        internal static bool PopupNavigationRegistered { get; set; }

        private static PrismApplicationBase application => PrismApplicationBase.Current;

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null, null, true);

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters) => NavigateAsync(name, parameters, null, true);

        public Task<INavigationResult> NavigateAsync(Uri uri) => NavigateAsync(uri.OriginalString, null, null, true);

        public Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters) => NavigateAsync(uri.OriginalString, parameters, null, true);

        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null, null, true);

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters) => GoBackAsync(parameters, null, true);

        /// <summary>
        /// animated is ignored here, as in both GoBackAsync overloads, whereas Prism passes it on
        /// to Xamarin.Forms so that pushes and pops can animate.
        /// </summary>
        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            var shown = visiblePage();
            try
            {
                var absolute = name.StartsWith("/") || name.Contains("://");
                var path = name.Contains("://") ? name.Substring(name.IndexOf("://", StringComparison.Ordinal) + 3) : name;
                var segments = new Queue<string>(path.Split('/').Where(s => s.Length > 0));
                await processNavigation(absolute ? null : _page ?? application.MainPage, segments, parameters, useModalNavigation);
                sendAppearing(shown);
                return new NavigationResult { Success = true };
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine($"[navigation] {name}: {exception}");
                return new NavigationResult { Exception = exception };
            }
        }

        /// <summary>
        /// Prism uses useModalNavigation to choose between a modal pop and a navigation-page pop;
        /// here it is ignored, and the popup, navigation and modal stacks are tried in turn.
        /// </summary>
        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            var shown = visiblePage();
            var page = _page ?? shown;
            var backParameters = segmentParameters(null, parameters, NavigationMode.Back);
            if (!pop(page))
            {
                return new NavigationResult { Exception = new InvalidOperationException("There is no page to go back to.") };
            }

            // The popped page disappears during the pop, before Prism tells it it was navigated from.
            sendAppearing(shown);
            onNavigatedFrom(page, backParameters);
            onNavigatedTo(currentTab(visiblePage()), backParameters);
            return await Task.FromResult<INavigationResult>(new NavigationResult { Success = true });
        }

        private async Task processNavigation(Page currentPage, Queue<string> segments, INavigationParameters parameters, bool? useModalNavigation)
        {
            if (segments.Count == 0)
            {
                return;
            }

            var segment = segments.Dequeue();
            if (segment == RemovePageSegment)
            {
                await processRemovePageSegments(currentPage, segments, parameters, useModalNavigation);
            }
            else if (currentPage == null)
            {
                var root = createPage(segment);
                await processNavigation(root, segments, parameters, useModalNavigation);
                navigated(null, segment, root, parameters, () => application.MainPage = root);
            }
            else if (currentPage is FlyoutPage flyoutPage)
            {
                await processNavigationForFlyoutPage(flyoutPage, segment, segments, parameters, useModalNavigation);
            }
            else if (currentPage is NavigationPage navigationPage)
            {
                await processNavigationForNavigationPage(navigationPage, segment, segments, parameters);
            }
            else
            {
                var page = createPage(segment);
                await processNavigation(page, segments, parameters, useModalNavigation);
                navigated(currentPage, segment, page, parameters, () => push(currentPage, page, useModalNavigation));
            }
        }

        private async Task processNavigationForFlyoutPage(FlyoutPage currentPage, string segment, Queue<string> segments,
            INavigationParameters parameters, bool? useModalNavigation)
        {
            var detail = currentPage.Detail;
            if (detail != null && detail.GetType() == PageNavigationRegistry.Get(segmentName(segment)))
            {
                await processNavigation(detail, segments, parameters, useModalNavigation);
                navigated(null, segment, detail, parameters, () => currentPage.IsPresented = false);
                return;
            }

            var newDetail = createPage(segment);
            await processNavigation(newDetail, segments, parameters, !(newDetail is NavigationPage));
            navigated(detail, segment, newDetail, parameters, () =>
            {
                currentPage.IsPresented = false;
                currentPage.Detail = newDetail;
            });
        }

        private async Task processNavigationForNavigationPage(NavigationPage currentPage, string segment, Queue<string> segments,
            INavigationParameters parameters)
        {
            var top = currentPage.CurrentPage;
            if (top != null && top.GetType() == PageNavigationRegistry.Get(segmentName(segment)))
            {
                await processNavigation(top, segments, parameters, false);
                navigated(top, segment, top, parameters, null);
                return;
            }

            var newRoot = createPage(segment);
            await processNavigation(newRoot, segments, parameters, false);
            // The stub always clears the stack before it pushes the new root; Prism does so only
            // while the navigation page is set to clear its stack on navigation, which is its
            // default, and otherwise pushes on top.
            navigated(top, segment, newRoot, parameters, () =>
            {
                while (currentPage.CurrentPage != null)
                {
                    currentPage.Pop();
                }

                currentPage.Push(newRoot);
            });
        }

        /// <summary>"../" removes the current page: "../../" goes back two pages, "../Page" replaces the current page.</summary>
        private async Task processRemovePageSegments(Page currentPage, Queue<string> segments, INavigationParameters parameters, bool? useModalNavigation)
        {
            var count = 1;
            while (segments.Count > 0 && segments.Peek() == RemovePageSegment)
            {
                segments.Dequeue();
                count++;
            }

            var navigationPage = navigationPageOf(currentPage, out currentPage)
                                 ?? throw new InvalidOperationException("'../' needs a page inside a NavigationPage.");
            if (segments.Count == 0)
            {
                var backParameters = segmentParameters(null, parameters, NavigationMode.Back);
                for (var i = 0; i < count && navigationPage.Stack.Count > 1; i++)
                {
                    navigationPage.Pop();
                }

                onNavigatedFrom(currentPage, backParameters);
                onNavigatedTo(currentTab(navigationPage.CurrentPage), backParameters);
                return;
            }

            var segment = segments.Dequeue();
            var page = createPage(segment);
            await processNavigation(page, segments, parameters, useModalNavigation);
            navigated(currentPage, segment, page, parameters, () =>
            {
                for (var i = 0; i < count && navigationPage.Stack.Count > 0; i++)
                {
                    navigationPage.Pop();
                }

                navigationPage.Push(page);
            });
        }

        private void navigated(Page fromPage, string segment, Page toPage, INavigationParameters parameters, Action navigationAction)
        {
            var toParameters = segmentParameters(segment, parameters, NavigationMode.New);
            // Only IInitialize is called here; Prism also calls and awaits IInitializeAsync on the
            // page and its view model before the navigation action runs.
            invoke<IInitialize>(toPage, x => x.Initialize(toParameters));
            navigationAction?.Invoke();
            onNavigatedFrom(fromPage, toParameters);
            onNavigatedTo(toPage, toParameters);
        }

        private static void push(Page currentPage, Page page, bool? useModalNavigation)
        {
            if (page is PopupPage && PopupNavigationRegistered)
            {
                // Prism's popup plugin shows the page through the Rg.Plugins.Popup navigation
                // service and awaits it; the stub only adds the page to the application's
                // PopupStack.
                application.PopupStack.Add(page);
                return;
            }

            var navigationPage = currentPage as NavigationPage ?? navigationPageOf(currentPage, out _);
            if (navigationPage != null && useModalNavigation != true)
            {
                navigationPage.Push(page);
                return;
            }

            // Prism awaits Xamarin.Forms' PushModalAsync here, whereas the stub adds the page to
            // ModalStack at once.
            application.ModalStack.Add(page);
        }

        private static bool pop(Page page)
        {
            if (application.PopupStack.Remove(page))
            {
                return true;
            }

            var navigationPage = navigationPageOf(page, out var pushed);
            if (navigationPage != null && navigationPage.Stack.Count > 1 && navigationPage.CurrentPage == pushed)
            {
                navigationPage.Pop();
                return true;
            }

            var modal = application.ModalStack.LastOrDefault();
            if (modal != null && (modal == page || isInside(page, modal)))
            {
                application.ModalStack.Remove(modal);
                return true;
            }

            return false;
        }

        private static bool isInside(Element element, Page ancestor)
        {
            for (; element != null; element = element.Parent)
            {
                if (element == ancestor)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>The page the user sees: the top popup or modal page, else the main page, down to its current page (a tabbed
        /// page shows its current tab with it).</summary>
        internal static Page visiblePage()
        {
            var page = application?.PopupStack.LastOrDefault() ?? application?.ModalStack.LastOrDefault() ?? application?.MainPage;
            while (true)
            {
                switch (page)
                {
                    case FlyoutPage flyoutPage when flyoutPage.Detail != null:
                        page = flyoutPage.Detail;
                        break;
                    case NavigationPage navigationPage when navigationPage.CurrentPage != null:
                        page = navigationPage.CurrentPage;
                        break;
                    default:
                        return page;
                }
            }
        }

        /// <summary>The page going back returns to: of a tabbed page its current tab, as Prism's PageUtilities finds it.</summary>
        private static Page currentTab(Page page) => page is TabbedPage tabbedPage && tabbedPage.CurrentPage != null ? currentTab(tabbedPage.CurrentPage) : page;

        private static void sendAppearing(Page before)
        {
            var after = visiblePage();
            if (after == before)
            {
                return;
            }

            before?.SendDisappearing();
            after?.SendAppearing();
        }

        /// <summary>The page, with its view model from the locator unless its XAML already autowired one, as Prism does.</summary>
        private Page createPage(string segment)
        {
            var page = (Page)_container.Resolve(PageNavigationRegistry.Get(segmentName(segment)));
            if (Prism.Mvvm.ViewModelLocator.GetAutowireViewModel(page) == null)
            {
                Prism.Mvvm.ViewModelLocator.SetAutowireViewModel(page, true);
            }

            return page;
        }

        /// <summary>Makes a view's view model with a navigation service bound to that view.</summary>
        internal static object CreateViewModel(IContainerProvider container, object view, Type viewModel)
            => container.Resolve(viewModel, (typeof(INavigationService), new PageNavigationService(container, view as Page)));

        /// <summary>The navigation page a page is pushed on: its parent, or that of the tabbed page it is a tab of.</summary>
        private static NavigationPage navigationPageOf(Page page, out Page pushed)
        {
            pushed = page?.Parent is TabbedPage tabbedPage ? tabbedPage : page;
            return pushed?.Parent as NavigationPage;
        }

        private static string segmentName(string segment) => segment.Split('?')[0];

        private static INavigationParameters segmentParameters(string segment, INavigationParameters parameters, NavigationMode mode)
        {
            var query = segment != null && segment.Contains('?') ? segment.Substring(segment.IndexOf('?') + 1) : null;
            var result = new NavigationParameters(query) { NavigationMode = mode };
            foreach (var parameter in parameters ?? new NavigationParameters())
            {
                result.Add(parameter.Key, parameter.Value);
            }

            return result;
        }

        private static void onNavigatedFrom(Page page, INavigationParameters parameters)
            => invoke<INavigatedAware>(page, x => x.OnNavigatedFrom(parameters));

        private static void onNavigatedTo(Page page, INavigationParameters parameters)
            => invoke<INavigatedAware>(page, x => x.OnNavigatedTo(parameters));

        private static void invoke<T>(Page page, Action<T> action)
        {
            if (page is T view)
            {
                action(view);
            }

            if (page?.BindingContext is T viewModel)
            {
                action(viewModel);
            }
        }
    }
}

namespace Prism.Ioc
{
    using Prism.Navigation;

    public static class FormsIContainerRegistryExtensions
    {
        public static void RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null)
            where TView : Page
        {
            // containerRegistry is not used: Prism registers the page type with the container
            // under the name, while here the name and type go only to PageNavigationRegistry, and
            // createPage resolves the type from the container without that registration.
            PageNavigationRegistry.Register(name ?? typeof(TView).Name, typeof(TView));
            Prism.Mvvm.ViewModelLocationProvider.Register(typeof(TView), typeof(TViewModel));
        }

        public static IContainerRegistry RegisterDialog<TView>(this IContainerRegistry containerRegistry, string name = null)
            where TView : View
        {
            // As with pages, nothing is registered with the container here, unlike Prism.
            Prism.Services.Dialogs.DialogService.Register(name ?? typeof(TView).Name, typeof(TView));
            return containerRegistry;
        }
    }
}

namespace Prism.Plugin.Popups
{
    using Prism.Ioc;
    using Prism.Navigation;

    public static class PopupRegistrationExtensions
    {
        /// <summary>Popup pages navigated to go on the popup stack, over the pages.</summary>
        public static IContainerRegistry RegisterPopupNavigationService(this IContainerRegistry containerRegistry)
        {
            // Only a flag is set here; Prism's plugin instead registers a popup-aware navigation
            // service as INavigationService in the container.
            PageNavigationService.PopupNavigationRegistered = true;
            return containerRegistry;
        }
    }
}
