/*
 * Builds the selectable rows for an enum multi-select picker. It reads the enum type and the list
 * of currently chosen values from the navigation parameters. It then turns the enum dictionary for
 * that type into one SelectablePickerItemViewModel per entry, marks the rows whose key is in the
 * chosen list, and gives each row a PickerItem keyed by the enum's integer value. The overload
 * without a callback returns an empty list, so rows come only through the callback overload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Interfaces.PickerBase;
using Veldatix.Base.App.ViewModel.Other;
using Prism.Navigation;

// ReSharper disable once CheckNamespace
namespace Veldatix.Base.App.ViewModel.PickerBase
{
    public class EnumsPickerItemsFactory : PickerItemsFactory, IEnumsPickerItemsFactory
    {
        private readonly IEnumDictionary _enumDictionary;

        public EnumsPickerItemsFactory(IEnumDictionary enumDictionary)
        {
            _enumDictionary = enumDictionary;
        }

        public async Task<IEnumerable<SelectablePickerItemViewModel>> GetPickerItemsAsync(Action onItemSelectChanged,
            INavigationParameters contextParameters = null)
        {
            var enumType = contextParameters.RequireValue<Type>(
                NavigationParameterNameBase.EnumType);
            var selectedEnums = contextParameters.RequireValue<IList>(
                NavigationParameterNameBase.SelectedEnums);
            // Each dictionary entry becomes one row. A null selectedEnums leaves every row
            // unselected. IList.Contains relies on Equals, and a boxed enum only equals a value of
            // the same enum type, so a list holding the int 2 does not match the enum member whose
            // value is 2.
            var retVal = _enumDictionary.GetDictionary(enumType)
                .ToPickerItems(x =>
                    new SelectablePickerItemViewModel(onItemSelectChanged)
                    {
                        IsSelected = selectedEnums != null && selectedEnums.Contains(x.Key),
                        PickerItem = FabricatePickerItem(x.Key, x.Value)
                    });
            return await PickerItemsFactoryHelper.AsTask(retVal);
        }

        public override Task<IEnumerable<PickerItem>> GetPickerItemsAsync(INavigationParameters contextParameters = null)
        {
            return PickerItemsFactoryHelper.AsTask(new List<PickerItem>());
        }

        private PickerItem FabricatePickerItem(Enum key, string description)
        {
            return new PickerItem
            {
                Idx = Convert.ToInt32(key),
                Description = description,
                SearchDescription = this.CreateSearchDescription(description)
            };
        }
    }
}
