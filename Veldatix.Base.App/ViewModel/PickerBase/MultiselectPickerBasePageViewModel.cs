/*
 * Two abstract layers for multi-select picker pages. The lower class keeps the full row list in
 * AllItems and a visible subset in ItemPickerItems. That subset is rebuilt whenever AllItems or
 * ItemFilter is set: every space-separated filter word, lowercased, must appear in a row's
 * SearchDescription, NoOfItems receives the match count, and at most 200 matches are shown. The
 * upper class fills AllItems from the factory when the page is navigated to, passing a callback
 * that recounts selected rows. Subclasses choose the result key and extend the returned parameters
 * through AddAdditionalParameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Interfaces.PickerBase;
using Veldatix.Base.App.ViewModel.Other;
using Prism.Mvvm;
using Prism.Navigation;

// ReSharper disable once CheckNamespace

namespace Veldatix.Base.App.ViewModel.PickerBase
{
    public abstract class MultiselectPickerBasePageViewModelBase : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Caps the visible rows only. With 350 matches, NoOfItems is 350 while 200 rows are shown.
        /// </summary>
        internal const int MaxPickerItems = 200;
        protected readonly ItemPickedMessageBase ItemPickedMessage;
        protected readonly ILoggedMethodRunner LoggedMethodRunner;
        protected readonly IMultiselectPickerItemsFactory PickerItemsFactory;
        protected readonly INavigationService NavigationService;

        private IList<SelectablePickerItemViewModel> _allItems = new List<SelectablePickerItemViewModel>();
        private string _itemFilter = string.Empty;

        protected MultiselectPickerBasePageViewModelBase(IMultiselectPickerItemsFactory pickerItemsFactory,
            ItemPickedMessageBase itemPickedMessage, INavigationService navigationService,
            ILoggedMethodRunner loggedMethodRunner)
        {
            PickerItemsFactory = pickerItemsFactory;
            ItemPickedMessage = itemPickedMessage;
            NavigationService = navigationService;
            LoggedMethodRunner = loggedMethodRunner;
            ItemPickerItems.CollectionChanged += ItemPickerItemsOnCollectionChanged;
        }

        private void ItemPickerItemsOnCollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
        }

        public virtual bool NavigateBack { get; protected set; } = true;

        public string Title => EmbeddedResources.Instance.SelectItem;

        /// <summary>
        /// Setting the list re-runs the current filter, so freshly loaded rows appear already
        /// filtered by any text typed during loading. Assigning null clears the visible rows.
        /// </summary>
        protected internal IList<SelectablePickerItemViewModel> AllItems
        {
            get => _allItems;
            set
            {
                _allItems = value;
                ApplyFilterToItems(_allItems, _itemFilter);
            }
        }

        public string ItemFilter
        {
            get => _itemFilter;
            set
            {
                // The filter is reapplied even when SetProperty sees no change.
                SetProperty(ref _itemFilter, value);
                ApplyFilterToItems(AllItems, _itemFilter);
            }
        }

        public RangeObservableCollection<SelectablePickerItemViewModel> ItemPickerItems { get; } =
            new RangeObservableCollection<SelectablePickerItemViewModel>();

        private bool _isGetPickerItemsBusy;

        public bool IsGetPickerItemsBusy
        {
            get => _isGetPickerItemsBusy;
            set => SetProperty(ref _isGetPickerItemsBusy, value);
        }

        private int _noOfItems;

        public int NoOfItems
        {
            get => _noOfItems;
            internal set => SetProperty(ref _noOfItems, value);
        }
        

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public abstract void OnNavigatedTo(INavigationParameters parameters);

        protected virtual INavigationParameters AddAdditionalParameters(
            INavigationParameters navigationParameters)
        {
            return navigationParameters;
        }


        /// <summary>
        /// The filtering is deferred LINQ. The filter chain is enumerated once by Count and again
        /// by Take.
        /// </summary>
        internal virtual void ApplyFilterToItems(IEnumerable<SelectablePickerItemViewModel> items, string itemFilter)
        {
            // With no list, the view is emptied and the count reset to 0.
            if (items == null)
            {
                ItemPickerItems.RemoveRange(ItemPickerItems);
                NoOfItems = 0;
                return;
            }

            if (!string.IsNullOrEmpty(itemFilter))
            {
                // Split(' ') keeps empty parts. For "red  car" the parts are "red", "", "car", and
                // the empty part matches every row because Contains("") is true. Each foreach
                // iteration has its own filterPart, so each Where keeps its own word.
                var filterParts = itemFilter.Split(' ');
                foreach (var filterPart in filterParts)
                    items = items.Where(i => i.PickerItem.SearchDescription.Contains(filterPart.ToLower()));
            }

            NoOfItems = items.Count();
            var itemsToShow = items.Take(MaxPickerItems).ToList();
            // Replaces the visible rows in one call with the capped list.
            ItemPickerItems.ResetCollection(itemsToShow);
        }
    }

    public abstract class MultiselectPickerBasePageViewModel : MultiselectPickerBasePageViewModelBase
    {
        private int _nuberOfSelectedItems;

        protected MultiselectPickerBasePageViewModel(IMultiselectPickerItemsFactory factory,
            ItemPickedMessageBase itemPickedMessage, INavigationService navigationService,
            ILoggedMethodRunner loggedMethodRunner) : base(factory, itemPickedMessage, navigationService,
            loggedMethodRunner)
        {
        }

        public int NumberOfSelectedItems
        {
            get => _nuberOfSelectedItems;
            set => SetProperty(ref _nuberOfSelectedItems, value);
        }

        /// <summary>
        /// Collects the selected rows' SystemId values and Idx values as two lists and adds both
        /// under the same ItemPickedMessage key. This method hides, and does not override, the base
        /// OnNavigatedFrom.
        /// </summary>
        public new void OnNavigatedFrom(INavigationParameters parameters)
        {
            var selectedSystemIds = AllItems
                .Where(x => x.IsSelected)
                .Select(x => x.PickerItem.SystemId)
                .ToList();
            var selectedIdxs = AllItems
                .Where(x => x.IsSelected)
                .Select(x => x.PickerItem.Idx)
                .ToList();
            parameters
                .Add(ItemPickedMessage, selectedSystemIds)
                .Add(ItemPickedMessage, selectedIdxs);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Passed to the factory, which gives it to every row's constructor as the
            // selection-changed callback. It recounts over AllItems, so it reflects the list
            // assigned at the time it runs.
            void updateSelectedItemsCount()
            {
                NumberOfSelectedItems = AllItems.Count(x => x.IsSelected);
            }

            // Not awaited, so OnNavigatedTo returns while the rows are still loading.
            LoggedMethodRunner.TryCatchMethodAsync(async () =>
            {
                // If the factory call throws, the reset to false is not reached.
                IsGetPickerItemsBusy = true;
                // ReSharper disable once PossibleMultipleEnumeration
                AllItems = (await PickerItemsFactory.GetPickerItemsAsync(updateSelectedItemsCount, parameters)).ToList();
                IsGetPickerItemsBusy = false;
            });
        }
    }
}
