/*
 * Extends the picker item factory with an overload that yields selectable items and takes a
 * callback for selection changes. The enums and items picker interfaces add no members and serve
 * only as distinct types.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Navigation;
using Veldatix.Base.App.ViewModel.PickerBase;

namespace Veldatix.Base.App.ViewModel.Interfaces.PickerBase
{
    public interface IMultiselectPickerItemsFactory : IPickerItemsFactory
    {
        Task<IEnumerable<SelectablePickerItemViewModel>> GetPickerItemsAsync(Action onItemSelectChanged, INavigationParameters contextParameters = null);
    }

    public interface IEnumsPickerItemsFactory : IMultiselectPickerItemsFactory
    {
    }

    public interface IItemsPickerItemsFactory : IMultiselectPickerItemsFactory
    {
    }
}
