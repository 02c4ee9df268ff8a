/*
 * Base view model for searchable pickers. The full list lives in AllItems, and any assignment to
 * it or to ItemFilter refilters that list, stores the matches in FilteredItems and resets the
 * visible Items collection to the first PageSize matches. NoOfItems tracks the match count, and
 * subclasses load their items in OnNavigatedTo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.Interfaces.PickerBase;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.App.ViewModel.PageViewModels;
using Veldatix.Base.Shared.Model.Services;
using Prism.Navigation;

namespace Veldatix.Base.App.ViewModel.PickerBase
{
    public abstract class PickerBasePageViewModelBase : InfiniteScrollablePageViewModel<PickerItem>, INavigatedAware
    {
        protected readonly ItemPickedMessageBase ItemPickedMessage;
        protected readonly ILoggedMethodRunner LoggedMethodRunner;
        protected readonly IPickerItemsFactory PickerItemsFactory;
        protected readonly INavigationService NavigationService;

        protected PickerBasePageViewModelBase(
                                                IPickerItemsFactory pickerItemsFactory,
                                                ItemPickedMessageBase itemPickedMessage,
                                                INavigationService navigationService,
                                                ILoggedMethodRunner loggedMethodRunner,
                                                string title,
                                                Func<PickerItem, int>? keySelector = null) : base(keySelector)
        {
            PickerItemsFactory = pickerItemsFactory;
            ItemPickedMessage = itemPickedMessage;
            NavigationService = navigationService;
            LoggedMethodRunner = loggedMethodRunner;
            Title = title;
        }

        /// <summary>
        /// Alias of the inherited Items collection, which holds only the rows currently shown.
        /// </summary>
        public RangeObservableCollection<PickerItem> ItemPickerItems => Items;

        public override List<PickerItem> AllItems
        {
            get => base.AllItems;
            set
            {
                base.AllItems = value;
                reloadItems();
            }
        }

        public string Title { get; }

        private string _itemFilter = string.Empty;

        public string ItemFilter
        {
            get { return _itemFilter; }
            set
            {
                // The list is refiltered on every assignment, even when the text has not changed.
                SetProperty(ref _itemFilter, value);
                reloadItems();
            }
        }

        private int _noOfItems;

        public int NoOfItems
        {
            get { return _noOfItems; }
            private set { SetProperty(ref _noOfItems, value); }
        }

        private bool _isGetPickerItemsBusy;

        public bool IsGetPickerItemsBusy
        {
            get => _isGetPickerItemsBusy;
            protected set => SetProperty(ref _isGetPickerItemsBusy, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public abstract void OnNavigatedTo(INavigationParameters parameters);

        /// <summary>
        /// Lets subclasses add entries to outgoing navigation parameters; the default returns them
        /// unchanged.
        /// </summary>
        protected virtual NavigationParameters AddAdditionalParameters(NavigationParameters navigationParameters)
        {
            return navigationParameters;
        }

        private void reloadItems()
        {
            // Shows only the first page of matches; e.g. with a PageSize of 20 and 50 matches, 20
            // rows are shown and NoOfItems is 50.
            FilteredItems = filterItems(AllItems);
            ItemPickerItems.ResetCollection(FilteredItems.Take(PageSize).ToList());
        }

        private List<PickerItem> filterItems(List<PickerItem> items)
        {
            var allowedItems = items;

            if (!_itemFilter.IsNullOrEmpty())
            {
                // Every space-separated term must occur in SearchDescription, so "red box" matches
                // "red cardboard box" but not "red crate". Terms are lowercased to match lowercase
                // search descriptions such as those from CreateSearchDescription, and repeated
                // spaces yield empty terms that match every item.
                var filters = _itemFilter.Split(' ');

                var filteredItems = allowedItems as IEnumerable<PickerItem>;

                foreach (var filter in filters)
                {
                    filteredItems = filteredItems.Where(x => x.SearchDescription.Contains(filter.ToLower()));
                }

                allowedItems = filteredItems.ToList();
            }

            // Counts all matches, not only the rows on the visible page.
            NoOfItems = allowedItems.Count;

            return allowedItems;
        }
    }
}
