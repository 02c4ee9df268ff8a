/*
 * Watches a tabbed page's CurrentPageChanged event and passes the appearance calls between tabs.
 * The tab being left gets OnPageDisappearing and the chosen tab gets OnPageAppearing, but only
 * when their view models implement IPageAppearanceAware.
 */
using System;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Behaviors
{
    /// <summary>Tells the tabs of a tabbed page when they are shown and hidden as the selected tab changes.</summary>
    public class ActivePageTabbedPageBehavior : Behavior<TabbedPage>
    {
        /// <summary>
        /// Holds the tab that was last told it appeared. It is null until the first change, so the
        /// first switch tells no tab that it disappeared.
        /// </summary>
        private Page _currentPage;

        protected override void OnAttachedTo(TabbedPage bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.CurrentPageChanged += onCurrentPageChanged;
        }

        protected override void OnDetachingFrom(TabbedPage bindable)
        {
            bindable.CurrentPageChanged -= onCurrentPageChanged;
            base.OnDetachingFrom(bindable);
        }

        private void onCurrentPageChanged(object sender, EventArgs e)
        {
            (_currentPage?.BindingContext as Base.App.Interface.Other.IPageAppearanceAware)?.OnPageDisappearing();
            _currentPage = ((TabbedPage)sender).CurrentPage;
            (_currentPage?.BindingContext as Base.App.Interface.Other.IPageAppearanceAware)?.OnPageAppearing();
        }
    }
}
