/*
 * Marks the unit of measure picker's factory and adds no members to IPickerItemsFactory.
 */
using Veldatix.Base.App.ViewModel.Interfaces.PickerBase;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers
{
    public interface IUnitOfMeasurePickerItemsFactory : IPickerItemsFactory
    {
    }
}
