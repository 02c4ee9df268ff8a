/*
 * Relays page lifecycle events to a binding context implementing IPageAppearanceAware.
 * OnPageAppearing runs once per appearance, whether the context is set before or after the page
 * appears; a flag shared by all three overrides blocks the second call.
 */
using Xamarin.Forms;

using Veldatix.Base.App.Interface.Other;

namespace Veldatix.Base.App.Views
{
    public class AppearanceAwareContentPage : SafeAreaContentPage
    {
        private bool _onPageAppearingExecuted;

        /// <summary>
        /// Last non-null context, so disappearing still reaches it after BindingContext is cleared.
        /// </summary>
        private object _orgBindingContext;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext != null)
            {
                this._orgBindingContext = BindingContext;

                (this.BindingContext as IPageAppearanceAware)?.OnPageAppearing();

                _onPageAppearingExecuted = true;
            }
        }

        protected override void OnAppearing()
        {
            if (!_onPageAppearingExecuted && BindingContext != null)
            {
                (this.BindingContext as IPageAppearanceAware)?.OnPageAppearing();

                _onPageAppearingExecuted = true;
            }

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            (this._orgBindingContext as IPageAppearanceAware)?.OnPageDisappearing();

            base.OnDisappearing();

            // Cleared so the next OnAppearing notifies again.
            _onPageAppearingExecuted = false;
        }
    }
}
