/*
 * Base factories that produce picker rows: subclasses load the rows for a navigation context, and
 * the typed variant also turns a single model into a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.ViewModel.Interfaces.PickerBase;
using Veldatix.Base.Shared.Model.Services;
using Prism.Navigation;

namespace Veldatix.Base.App.ViewModel.PickerBase
{
    public abstract class PickerItemsFactory : IPickerItemsFactory
    {
        public abstract Task<IEnumerable<PickerItem>> GetPickerItemsAsync(INavigationParameters? contextParameters = null);

        /// <summary>
        /// Copies the input and puts a "none" row first, with an empty Guid and an Idx of -1; its
        /// empty SearchDescription makes it drop out as soon as a non-empty filter term is typed.
        /// </summary>
        public IEnumerable<PickerItem> AddNonePickerItem(IEnumerable<PickerItem> pickerItems)
        {
            var items = pickerItems.ToList();

            items.Insert(0, new PickerItem
            {
                SystemId = Guid.Empty,
                Idx = -1,
                Description = EmbeddedResources.Instance.NoneOption,
                SearchDescription = string.Empty,
            });

            return items;
        }
    }

    public abstract class PickerItemsFactory<T> : PickerItemsFactory,
                                                    IPickerItemsFactory<T>
        where T : ModelBase
    {
        public abstract PickerItem FabricatePickerItem(T item);
    }
}
