/*
 * Picker item that also carries a settlement quantity's unit of measure code.
 */
using Veldatix.Base.App.ViewModel.PickerBase;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
    public class SettlementQuantityPickerItem : PickerItem
    {
        public string UnitOfMeasureCode { get; set; }
    }
}
