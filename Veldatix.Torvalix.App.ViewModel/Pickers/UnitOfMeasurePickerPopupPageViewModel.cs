/*
 * Binds the unit of measure items factory to the shared picker popup, using the UnitOfMeasure
 * picked message and its localized title.
 */
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
    public class UnitOfMeasurePickerPopupPageViewModel : PickerPopupBasePageViewModel
    {
        /// <summary>
        /// The UnitOfMeasure message identifies which picker produced a result when it is returned
        /// to the calling page.
        /// </summary>
        public UnitOfMeasurePickerPopupPageViewModel(IUnitOfMeasurePickerItemsFactory unitOfMeasurePickerItemsFactory, INavigationService navigationService, ILoggedMethodRunner loggedMethodRunner)
            : base(unitOfMeasurePickerItemsFactory, Veldatix.Torvalix.App.ViewModel.Pickers.ItemPickedMessage.UnitOfMeasure, navigationService, loggedMethodRunner, EmbeddedResources.Instance.UnitOfMeasure)
        {
        }
    }
}
