/*
 * Asynchronously supplies picker items, optionally using navigation parameters as context. The
 * generic form adds only a type parameter.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Navigation;
using Veldatix.Base.App.ViewModel.PickerBase;

namespace Veldatix.Base.App.ViewModel.Interfaces.PickerBase
{
    public interface IPickerItemsFactory
    {
        Task<IEnumerable<PickerItem>> GetPickerItemsAsync(INavigationParameters contextParameters = null);
    }

    public interface IPickerItemsFactory<T> : IPickerItemsFactory
    {
    }
}
