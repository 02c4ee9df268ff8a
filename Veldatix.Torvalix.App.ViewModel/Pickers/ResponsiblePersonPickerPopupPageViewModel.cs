/*
 * Single-select popup page for responsible persons, wired to the responsible person factory and
 * its item-picked message.
 */
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.Interfaces.PickerBase;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
    public class ResponsiblePersonPickerPopupPageViewModel : PickerPopupBasePageViewModel
    {
        #region Constructors

        /// <summary>
        /// The last base argument is the localized responsible person text from EmbeddedResources,
        /// which the base page receives along with the factory and the message.
        /// </summary>
        public ResponsiblePersonPickerPopupPageViewModel(IResponsiblePersonPickerItemsFactory responsiblePersonPickerItemsFactory, INavigationService navigationService, ILoggedMethodRunner loggedMethodRunner)
            : base(responsiblePersonPickerItemsFactory, Veldatix.Torvalix.App.ViewModel.Pickers.ItemPickedMessage.ResponsiblePerson, navigationService, loggedMethodRunner, 
                  EmbeddedResources.Instance.ResponsiblePerson)
        {
        }

        #endregion

    }
}
