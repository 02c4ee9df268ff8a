/*
 * Builds the vendor picker items from every vendor in the repository. An optional None entry is
 * added when the context parameters ask for it.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.ViewModel.Interfaces.PickerBase;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Prism.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
    public class VendorPickerItemsFactory : PickerItemsFactory, IVendorPickerItemsFactory
    {
        private readonly IVendorRepository _vendorRepository;

        public VendorPickerItemsFactory(IVendorRepository vendorRepository)
        {
            _vendorRepository = vendorRepository;
        }

        public override async Task<IEnumerable<PickerItem>> GetPickerItemsAsync(INavigationParameters contextParameters = null)
        {
            // All vendors are read at once and mapped through fabricatePickerItem, with no
            // filtering.
            IEnumerable<PickerItem> pickerItems = _vendorRepository.FindAll().ToPickerItems(fabricatePickerItem);
            pickerItems = contextParameters.GetIncludeNone() ? AddNonePickerItem(pickerItems) : pickerItems;

            // The result is computed synchronously and only wrapped in a task.
            return await pickerItems.AsTask();
        }

        /// <summary>
        /// The vendor number becomes the Code and the name becomes the Description, and both feed
        /// the search text, so a vendor can be found by either.
        /// </summary>
        private PickerItem fabricatePickerItem(Model.Models.Vendor e) => new PickerItem
        {
            Idx = e.Idx,
            Code = e.No,
            AdditionalCode = string.Empty,
            Description = e.Name,
            SearchDescription = this.CreateSearchDescription(e.No, e.Name)
        };
    }
}
