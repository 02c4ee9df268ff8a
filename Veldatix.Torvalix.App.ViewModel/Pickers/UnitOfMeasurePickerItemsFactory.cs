/*
 * Builds the items for the unit of measure picker from every unit in the repository. An optional
 * None entry is added when the context parameters ask for it.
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
    public class UnitOfMeasurePickerItemsFactory : PickerItemsFactory, IUnitOfMeasurePickerItemsFactory
    {
        private readonly IUnitOfMeasureRepository _unitOfMeasureRepository;

        public UnitOfMeasurePickerItemsFactory(IUnitOfMeasureRepository unitOfMeasureRepository)
        {
            _unitOfMeasureRepository = unitOfMeasureRepository;
        }

        public override async Task<IEnumerable<PickerItem>> GetPickerItemsAsync(INavigationParameters contextParameters = null)
        {
            // All units are read at once and mapped through fabricatePickerItem, with no
            // filtering.
            IEnumerable<PickerItem> pickerItems = _unitOfMeasureRepository.FindAll().ToPickerItems(fabricatePickerItem);
            // The include-none flag is read from the context parameters, which default to null
            // when none are given.
            pickerItems = contextParameters.GetIncludeNone() ? AddNonePickerItem(pickerItems) : pickerItems;

            // The items are already computed synchronously; AsTask only wraps them to fit the
            // async signature.
            return await pickerItems.AsTask();
        }

        /// <summary>
        /// The Code is used as the code, AdditionalCode is always empty, and the search text
        /// combines the code and the description.
        /// </summary>
        private PickerItem fabricatePickerItem(Model.Models.UnitOfMeasure e) => new PickerItem
        {
            Idx = e.Idx,
            Code = e.Code,
            AdditionalCode = string.Empty,
            Description = e.Description,
            SearchDescription = this.CreateSearchDescription(e.Code, e.Description)
        };
    }
}
