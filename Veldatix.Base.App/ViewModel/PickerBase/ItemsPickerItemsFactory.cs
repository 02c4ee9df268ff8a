/*
 * Builds the selectable rows for a picker over arbitrary items identified by nullable Guids. It
 * reads the id-to-description dictionary and the list of chosen ids from the navigation
 * parameters. Each entry becomes a row, marked selected when its id is in that list, with a
 * PickerItem carrying the id as SystemId. The overload without a callback returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Interfaces.PickerBase;
using Veldatix.Base.App.ViewModel.Other;
using Prism.Navigation;

// ReSharper disable once CheckNamespace

namespace Veldatix.Base.App.ViewModel.PickerBase
{
    public class ItemsPickerItemsFactory : PickerItemsFactory, IItemsPickerItemsFactory
    {
        public async Task<IEnumerable<SelectablePickerItemViewModel>> GetPickerItemsAsync(Action onItemSelectChanged,
            INavigationParameters contextParameters = null)
        {
            var itemDictionary =
                contextParameters.RequireValue<Dictionary<Guid?, string>>(NavigationParameterNameBase.ItemDictionary);
            var selectedItems =
                contextParameters.RequireValue<List<Guid?>>(NavigationParameterNameBase.SelectedItems);
            // A null selectedItems list leaves every row unselected. Guid? equality is by value,
            // and a null key matches a null entry in the list.
            var retVal = itemDictionary.ToPickerItems(x =>
                new SelectablePickerItemViewModel(onItemSelectChanged)
                {
                    IsSelected = selectedItems != null && selectedItems.Contains(x.Key),
                    PickerItem = FabricatePickerItem(x.Key, x.Value)
                });
            return await PickerItemsFactoryHelper.AsTask(retVal);
        }

        public override Task<IEnumerable<PickerItem>> GetPickerItemsAsync(INavigationParameters contextParameters = null)
        {
            return PickerItemsFactoryHelper.AsTask(new List<PickerItem>());
        }

        private PickerItem FabricatePickerItem(Guid? key, string description)
        {
            // Only SystemId is set and Idx stays unset, so consumers of these rows must read
            // SystemId.
            return new PickerItem
            {
                SystemId = key,
                Description = description,
                SearchDescription = this.CreateSearchDescription(description)
            };
        }
    }
}
