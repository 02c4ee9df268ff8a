/*
 * Abstract base for factories that produce selectable rows. Subclasses must implement the overload
 * taking a selection-changed callback. The overload without it always returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Veldatix.Base.App.ViewModel.Interfaces.PickerBase;
using Prism.Navigation;

namespace Veldatix.Base.App.ViewModel.PickerBase
{
    public abstract class MultiselectPickerItemsFactory : PickerItemsFactory, IMultiselectPickerItemsFactory
    {
        public abstract Task<IEnumerable<SelectablePickerItemViewModel>> GetPickerItemsAsync(Action onItemSelectChanged,
            INavigationParameters contextParameters = null);

        public override Task<IEnumerable<PickerItem>> GetPickerItemsAsync(INavigationParameters contextParameters = null)
        {
            return PickerItemsFactoryHelper.AsTask(new List<PickerItem>());
        }
    }
}
