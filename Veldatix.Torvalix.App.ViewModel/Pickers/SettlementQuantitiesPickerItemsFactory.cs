/*
 * Builds the multi-select list of settlement quantities for a house model and room taken from the
 * navigation context. Quantities tied to that room and quantities tied to no room are both listed.
 * Each becomes a selectable wrapper around a SettlementQuantityPickerItem that also carries its
 * unit of measure.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
    public class SettlementQuantitiesPickerItemsFactory : MultiselectPickerItemsFactory, ISettlementQuantitiesPickerItemsFactory
    {
        #region Private variables

        /// <summary>
        /// Source of settlement quantities, queried once per call.
        /// </summary>
        private readonly ISettlementQuantityRepository _settlementQuantityRepository;

        #endregion


        #region Constructors

        public SettlementQuantitiesPickerItemsFactory(ISettlementQuantityRepository settlementQuantityRepository)
        {
            _settlementQuantityRepository = settlementQuantityRepository;
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Gets the settlement quantities of the house model, for the given room or for no room.
        /// </summary>
        /// <returns>SettlementQuantity picker items.</returns>
        public override async Task<IEnumerable<SelectablePickerItemViewModel>> GetPickerItemsAsync(Action onItemSelectChanged, INavigationParameters contextParameters = null)
        {
            var houseModelId = contextParameters.RequireValue<Guid?>(NavigationParameterName.HouseModel);
            var roomId = contextParameters.RequireValue<Guid?>(NavigationParameterName.Room);

            // The room test keeps room-independent quantities. With room R1, quantities of R1 and
            // those with RoomId null appear; with a null room, only quantities with no room
            // remain.
            return await _settlementQuantityRepository
                .FindSet(x => x.HouseModelId == houseModelId && (x.RoomId == roomId || x.RoomId == null))
                .ToPickerItems<SettlementQuantity, SelectablePickerItemViewModel>(x => new SelectablePickerItemViewModel(onItemSelectChanged)
                    {
                        PickerItem = fabricatePickerItem(x)
                    })
                .AsTask();
        }

        #endregion

        private PickerItem fabricatePickerItem(SettlementQuantity e)
        {
            // The result is typed as PickerItem, so code that needs UnitOfMeasureCode has to cast
            // to SettlementQuantityPickerItem. Search uses the code only.
            var pickerItem = new SettlementQuantityPickerItem
            {
                SystemId = e.SystemId,
                Idx = e.Idx,
                Code = e.Code,
                AdditionalCode = string.Empty,
                Description = e.Description,
                SearchDescription = this.CreateSearchDescription(e.Code),
                UnitOfMeasureCode = e.UnitOfMeasureCode
            };
            return pickerItem;
        }

    }
}
