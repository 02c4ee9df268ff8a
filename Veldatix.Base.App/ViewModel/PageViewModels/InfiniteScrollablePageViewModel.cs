/*
 * Keeps a bounded window, Items, over the ordered list AllItems and shows only entries whose key
 * also appears in FilteredItems. Pages are loaded forward or backward from the key of the current
 * last or first row. Keys are compared as ints through KeySelector. Without a selector, infinite
 * scrolling is off and both load methods return false. The window holds at most twice PageSize
 * rows: each row added at one end drops a row from the other end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Mvvm;
using Veldatix.Base.App.ViewModel.Other;

namespace Veldatix.Base.App.ViewModel.PageViewModels
{
    public abstract class InfiniteScrollablePageViewModel<T> : BindableBase
    {
        /// <summary>
        /// Items is the bound window, AllItems fixes the order, and FilteredItems is used only as a
        /// set of allowed keys.
        /// </summary>
        public RangeObservableCollection<T> Items { get; } = new RangeObservableCollection<T>();
        public virtual List<T> AllItems { get; set; } = new List<T>();
        public List<T> FilteredItems { get; set; } = new List<T>();

        protected InfiniteScrollablePageViewModel(Func<T, int> keySelector = null)
        {
            KeySelector = keySelector;
        }

        /// <summary>
        /// With a selector, pages hold 50 rows, so the window is capped at 100.
        /// </summary>
        public int PageSize => EnableInfiniteScrolling ? 50 : 200;
        public Func<T, int> KeySelector { get; }
        public bool EnableInfiniteScrolling => KeySelector != null;

        public bool LoadNextPage(out T scrollToRow)
        {
            scrollToRow = default(T);

            if (!EnableInfiniteScrolling)
            {
                return false;
            }

            var lastItem = Items.LastOrDefault();
            // An empty window returns false, since there is no anchor row to continue from.
            if (lastItem == null)
            {
                return false;
            }

            return loadNextItems(KeySelector(lastItem), out scrollToRow);
        }

        public bool LoadPrevPage(out T scrollToRow)
        {
            scrollToRow = default(T);

            if (!EnableInfiniteScrolling)
            {
                return false;
            }

            var firstItem = Items.FirstOrDefault();
            if (firstItem == null)
            {
                return false;
            }

            return loadPrevItems(KeySelector(firstItem), out scrollToRow);
        }

        private bool loadNextItems(int? from, out T scrollToRow)
        {
            scrollToRow = default(T);

            // Finds the anchor in AllItems by key and returns false if no entry has that key.
            var item = AllItems.Find(x => KeySelector(x) == from);

            if (item == null)
            {
                return false;
            }

            var toAdd = 0;

            // Scans forward from the entry after the anchor until PageSize rows are added or
            // AllItems ends. Entries that are skipped do not count toward the page.
            for (var i = AllItems.IndexOf(item) + 1; toAdd < PageSize && i < AllItems.Count; i++)
            {
                // A row is added only if its key is in FilteredItems and not already in Items, so
                // filtered-out entries and duplicates are passed over.
                item = AllItems[i];

                // Check if it is filtered out
                if (FilteredItems.Exists(x => KeySelector(x) == KeySelector(item)) &&
                    !Items.Any(x => KeySelector(x) == KeySelector(item)))
                {
                    // If we have too many items in the list, then remove the top item
                    if (Items.Count >= PageSize * 2)
                    {
                        // With PageSize 50 and 100 rows shown, adding a row first removes the top
                        // one, so the window stays at 100 and slides down.
                        Items.RemoveAt(0);
                    }

                    Items.Add(item);
                    toAdd++;

                    if (toAdd == 1)
                    {
                        // The first added row, directly below the previous bottom, is reported as
                        // the scroll target.
                        scrollToRow = item;
                    }
                }
            }

            return toAdd > 0;
        }

        private bool loadPrevItems(int? before, out T scrollToRow)
        {
            scrollToRow = default(T);

            var item = AllItems.Find(x => KeySelector(x) == before);

            if (item == null)
            {
                return false;
            }

            var toAdd = 0;

            // Walks back toward index 0 and inserts each row at the top, so the window keeps the
            // order of AllItems.
            for (var i = AllItems.IndexOf(item) - 1; toAdd < PageSize && i >= 0; i--)
            {
                item = AllItems[i];

                // Check if it is filtered out
                if (FilteredItems.Exists(x => KeySelector(x) == KeySelector(item)) &&
                    !Items.Any(x => KeySelector(x) == KeySelector(item)))
                {
                    // If we have too many items in the list then remove the bottom item
                    if (Items.Count >= PageSize * 2)
                    {
                        // Drops the bottom row to keep the window at twice PageSize while it
                        // slides up.
                        Items.RemoveAt(Items.Count - 1);
                    }

                    Items.Insert(0, item);
                    toAdd++;

                    if (toAdd == 1)
                    {
                        // The first inserted row, directly above the previous top, is the scroll
                        // target; later inserts go above it.
                        scrollToRow = item;
                    }
                }
            }

            return toAdd > 0;
        }
    }
}
