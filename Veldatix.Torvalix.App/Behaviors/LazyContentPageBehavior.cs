/*
 * Builds a page's content from ContentTemplate on the page's Appearing event, but only while the
 * page has no content yet.
 */
using System;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Behaviors
{
    /// <summary>Makes the content of a tab from its template the first time the tab is shown.</summary>
    public class LazyContentPageBehavior : Behavior<ContentPage>
    {
        public DataTemplate ContentTemplate { get; set; }

        protected override void OnAttachedTo(ContentPage bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.Appearing += onAppearing;
        }

        protected override void OnDetachingFrom(ContentPage bindable)
        {
            bindable.Appearing -= onAppearing;
            base.OnDetachingFrom(bindable);
        }

        private void onAppearing(object sender, EventArgs e)
        {
            var page = (ContentPage)sender;
            // The null check means the content is built once: later appearances find it already
            // set and leave it alone. With no template, the page stays empty.
            if (page.Content == null && ContentTemplate != null)
            {
                page.Content = (View)ContentTemplate.CreateContent();
            }
        }
    }
}
