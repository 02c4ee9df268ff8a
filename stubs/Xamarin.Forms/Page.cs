// Stand-in for Xamarin.Forms (not the library): pages, the navigation stacks they hold, the
// application and its resources. Page dialogs write the question to the console and take their
// answer from Page.DialogAnswers (empty: the dialog is accepted, or its first choice is taken).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public partial class Page : VisualElement
    {
        /// <summary>Answers for the next dialogs, in order: the text of the button the user picks.</summary>
        public static ConcurrentQueue<string> DialogAnswers { get; } = new ConcurrentQueue<string>();

        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        public string Title { get; set; }

        public ImageSource IconImageSource { get; set; }

        public Thickness Padding { get; set; }

        public IList<ToolbarItem> ToolbarItems { get; } = new List<ToolbarItem>();

        public override INavigation Navigation => new PageNavigation(this);

        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        /// <summary>Whether the page is on the screen: between its Appearing and its Disappearing.</summary>
        protected bool HasAppeared { get; private set; }

        /// <summary>
        /// Nothing guards against repeats, so each call runs OnAppearing and raises Appearing
        /// again. Xamarin.Forms ignores SendAppearing on a page that has already appeared, and
        /// SendDisappearing on one that has not.
        /// </summary>
        public virtual void SendAppearing()
        {
            HasAppeared = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
        }

        public virtual void SendDisappearing()
        {
            HasAppeared = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        public Task DisplayAlert(string title, string message, string cancel)
        {
            return DisplayAlert(title, message, null, cancel);
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            Console.WriteLine($"[dialog] {title}: {message} [{accept}] [{cancel}]");
            var answer = nextAnswer();
            return Task.FromResult(accept != null && (answer == null || answer == accept));
        }

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            var choices = new[] { destruction }.Concat(buttons ?? new string[0]).Concat(new[] { cancel }).Where(x => x != null).ToList();
            Console.WriteLine($"[dialog] {title}: {string.Join(" | ", choices)}");
            return Task.FromResult(nextAnswer() ?? choices.FirstOrDefault());
        }

        private static string nextAnswer()
        {
            return DialogAnswers.TryDequeue(out var answer) ? answer : null;
        }
    }

    public class TemplatedPage : Page
    {
    }

    [ContentProperty(nameof(Content))]
    public class ContentPage : TemplatedPage
    {
        private View _content;

        public View Content
        {
            get => _content;
            set
            {
                RemoveLogicalChild(_content);
                _content = value;
                AddLogicalChild(value);
            }
        }
    }

    public class NavigationPage : Page
    {
        private readonly List<Page> _stack = new List<Page>();

        public NavigationPage()
        {
        }

        public NavigationPage(Page root)
        {
            Push(root);
        }

        public IReadOnlyList<Page> Stack => _stack;

        public Page RootPage => _stack.FirstOrDefault();

        public Page CurrentPage => _stack.LastOrDefault();

        /// <summary>
        /// Push and Pop change the stack at once and send no Appearing or Disappearing to the
        /// pages, unlike PushAsync and PopAsync in Xamarin.Forms.
        /// </summary>
        public void Push(Page page)
        {
            _stack.Add(page);
            AddLogicalChild(page);
        }

        /// <summary>
        /// Pop also removes the root page, leaving an empty stack, whereas Xamarin.Forms never pops
        /// the root page.
        /// </summary>
        public Page Pop()
        {
            var page = CurrentPage;
            if (page != null)
            {
                _stack.Remove(page);
                RemoveLogicalChild(page);
            }

            return page;
        }
    }

    public class FlyoutPage : Page
    {
        private Page _flyout;
        private Page _detail;

        public Page Flyout
        {
            get => _flyout;
            // Nothing is checked here. Xamarin.Forms throws for a null Flyout or Detail, and for a
            // Flyout page without a Title.
            set
            {
                RemoveLogicalChild(_flyout);
                _flyout = value;
                AddLogicalChild(value);
            }
        }

        public Page Detail
        {
            get => _detail;
            set
            {
                RemoveLogicalChild(_detail);
                _detail = value;
                AddLogicalChild(value);
            }
        }

        public bool IsPresented { get; set; }

        public bool IsGestureEnabled { get; set; } = true;

        public FlyoutLayoutBehavior FlyoutLayoutBehavior { get; set; }
    }

    [ContentProperty(nameof(Children))]
    public abstract class MultiPage<T> : Page where T : Page
    {
        private T _currentPage;

        protected MultiPage()
        {
            Children = new ElementCollection<T>(this);
        }

        public event EventHandler CurrentPageChanged;

        public IList<T> Children { get; }

        /// <summary>As in Xamarin.Forms, a shown multi-page's current page disappears and the new one appears when it changes.</summary>
        public T CurrentPage
        {
            get => _currentPage ?? Children.FirstOrDefault();
            set
            {
                var old = CurrentPage;
                _currentPage = value;
                if (HasAppeared && old != value)
                {
                    old?.SendDisappearing();
                    value?.SendAppearing();
                }

                CurrentPageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public override void SendAppearing()
        {
            base.SendAppearing();
            CurrentPage?.SendAppearing();
        }

        public override void SendDisappearing()
        {
            CurrentPage?.SendDisappearing();
            base.SendDisappearing();
        }
    }

    public partial class TabbedPage : MultiPage<Page>
    {
    }

    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
    }

    internal class PageNavigation : INavigation
    {
        private readonly Page _page;

        public PageNavigation(Page page)
        {
            _page = page;
        }

        public IReadOnlyList<Page> NavigationStack
        {
            get
            {
                for (Element element = _page; element != null; element = element.Parent)
                {
                    if (element is NavigationPage navigationPage)
                    {
                        return navigationPage.Stack;
                    }
                }

                return _page == null ? new Page[0] : new[] { _page };
            }
        }
    }

    public class Application : Element
    {
        private Page _mainPage;

        public Application()
        {
            Current = this;
            Device.MainThreadContext ??= SynchronizationContext.Current;
        }

        public static Application Current { get; set; }

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        public Page MainPage
        {
            get => _mainPage;
            set
            {
                RemoveLogicalChild(_mainPage);
                _mainPage = value;
                AddLogicalChild(value);
            }
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }

        /// <summary>Called by the platform when the app starts.</summary>
        public void SendStart() => OnStart();

        /// <summary>Called by the platform when the app goes to the background.</summary>
        public void SendSleep() => OnSleep();

        /// <summary>Called by the platform when the app comes back.</summary>
        public void SendResume() => OnResume();
    }

    public class ResourceDictionary : Dictionary<string, object>
    {
        public ICollection<ResourceDictionary> MergedDictionaries { get; } = new List<ResourceDictionary>();

        public new object this[string key]
        {
            get
            {
                if (TryGetValue(key, out var value))
                {
                    return value;
                }

                throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
            }
            set => base[key] = value;
        }

        public new bool TryGetValue(string key, out object value)
        {
            if (base.TryGetValue(key, out value))
            {
                return true;
            }

            foreach (var merged in MergedDictionaries.Reverse())
            {
                if (merged.TryGetValue(key, out value))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
