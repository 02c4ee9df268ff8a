/*
 * Lifts an editor above the iOS keyboard by padding its page. On focus, after a short wait, it
 * finds the enclosing page and saves that page's padding. It then sets the bottom padding to the
 * height from IKeyboardHeightService and makes the editor taller. On unfocus it restores the saved
 * padding and shrinks the editor. Handlers are attached only on iOS.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Services;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;

namespace Veldatix.Base.App.Controls
{
    public class PageCarryingEditor : ScrollableEditor
    {
        /// <summary>
        /// Milliseconds onFocused waits before it looks up the page and reads the keyboard height.
        /// </summary>
        private const int _delayBeforeKeyboardOpen = 20;
        private Thickness _defaultBottomPadding;
        private Page _parentPage;
        private IKeyboardHeightService _keyboardHeightService;

        private IKeyboardHeightService keyboardHeightService =>
            _keyboardHeightService ?? (_keyboardHeightService = getKeyboardHeightService());

        public PageCarryingEditor()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Reading the property resolves the service from the Prism container at
                // construction rather than on first focus.
                var _ = keyboardHeightService;

                Focused += onFocused;
                Unfocused += onUnfocused;
            }
        }

        private IKeyboardHeightService getKeyboardHeightService()
        {
            var app = Application.Current as PrismApplicationBase;
            return app.Container.Resolve<IKeyboardHeightService>();
        }

        private void onUnfocused(object sender, FocusEventArgs focusEventArgs)
        {
            if (_parentPage != null)
                _parentPage.Padding = _defaultBottomPadding;
            HeightRequest = 110;
        }

        private async void onFocused(object sender, FocusEventArgs focusEventArgs)
        {
            await Task.Delay(_delayBeforeKeyboardOpen);
            if (_parentPage == null)
                _parentPage = GetParentPage();
            if (_parentPage == null)
                return;

            // The current padding is captured again on every focus, and onUnfocused puts it back
            // as it was.
            _defaultBottomPadding = _parentPage.Padding;
            var padding = _defaultBottomPadding;
            padding.Bottom = keyboardHeightService.GetKeyboardHeight(_parentPage.Bounds);
            _parentPage.Padding = padding;
            // The editor is 200 tall while focused; onUnfocused sets it back to 110.
            HeightRequest = 200;
        }

        protected virtual Page GetParentPage()
        {
            Element element = this;
            // Climbs until the next parent is null, a NavigationPage or the Application. For an
            // editor in a StackLayout on a ContentPage pushed onto a NavigationPage, the climb
            // stops at the ContentPage and returns it. If the last element reached is not a Page,
            // the result is null.
            while (element.Parent != null && !(element.Parent is NavigationPage) && !(element.Parent is Application))
                element = element.Parent;

            return element as Page;
        }
    }
}
