/*
 * Implements two-way paging for a ListView bound to an infinite-scrollable page view model: when
 * the item coming into view matches the last loaded item by key, the next page is loaded, and when
 * it matches the first, the previous page, and the list is scrolled to the item the load returns.
 */
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.ViewModel.PageViewModels;
using Xamarin.Forms;

namespace Veldatix.Base.App.ViewModel.Other
{
    public static class ListViewExtensions
    {
        public static void HandleInfiniteScrolling<T>(this ListView listView, ItemVisibilityEventArgs e)
        {
            if (!(listView.BindingContext is
                InfiniteScrollablePageViewModel<T> infiniteScrollablePageViewModel))
                return;
            if (!infiniteScrollablePageViewModel.EnableInfiniteScrolling)
                return;

            T last = infiniteScrollablePageViewModel.Items.LastOrDefault();
            T first = infiniteScrollablePageViewModel.Items.FirstOrDefault();
            // An empty list has neither end, so there is nothing to page from.
            if (last == null && first == null)
                return;
            T item = (T)e.Item;
            // Compares by KeySelector rather than by reference, so a different instance with the
            // same key still counts as the last item.
            if (EqualityComparer<int>.Default.Equals(infiniteScrollablePageViewModel.KeySelector(item), infiniteScrollablePageViewModel.KeySelector(last)))
            {
                if (infiniteScrollablePageViewModel.LoadNextPage(out T newItem))
                    listView.ScrollTo(newItem, ScrollToPosition.End, false);
                return;
            }

            if (EqualityComparer<int>.Default.Equals(infiniteScrollablePageViewModel.KeySelector(item), infiniteScrollablePageViewModel.KeySelector(first)))
            {
                if (infiniteScrollablePageViewModel.LoadPrevPage(out T prevItem))
                    listView.ScrollTo(prevItem, ScrollToPosition.Start, false);
            }
        }
    }
}
