/*
 * Multiselect popup for extensions. It passes the extensions factory and the Extensions picked
 * message to MultiselectPickerPageViewModel, which supplies the back and ready commands and the
 * selection handling.
 */
using Veldatix.Base.App.Interface.Services;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Prism.Commands;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
	public class ExtensionsPickerPopupPageViewModel :
		MultiselectPickerPageViewModel
	{
		public ExtensionsPickerPopupPageViewModel(
			IExtensionsPickerItemsFactory factory,
			INavigationService navigationService,
			ILoggedMethodRunner loggedMethodRunner) : base(factory, Veldatix.Torvalix.App.ViewModel.Pickers.ItemPickedMessage.Extensions,
			navigationService, loggedMethodRunner)
		{
		}
	}
}
