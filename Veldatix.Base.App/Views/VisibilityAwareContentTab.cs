/*
 * Tab page base that removes itself from its parent TabbedPage when its binding context reports it
 * is not visible. It also relays each appear and disappear event to a context implementing
 * IPageAppearanceAware.
 */
using Xamarin.Forms;
using Veldatix.Base.App.Interface.Other;

namespace Veldatix.Base.App.Views
{
    public abstract class VisibilityAwareContentTab : SafeAreaContentPage
    {
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The casts below need an IVisibilityAware context and a TabbedPage parent.
            if (this.Parent == null || this.BindingContext == null)
            {
                return;
            }

            var aware = (IVisibilityAware)this.BindingContext;

            if (!aware.IsVisible)
            {
                ((TabbedPage)this.Parent).Children.Remove(this);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            (this.BindingContext as IPageAppearanceAware)?.OnPageAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            (this.BindingContext as IPageAppearanceAware)?.OnPageDisappearing();
        }
    }
}
