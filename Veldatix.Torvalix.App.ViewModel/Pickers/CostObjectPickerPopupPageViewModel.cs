/*
 * Single-select popup for cost objects. It wires the cost object factory, the CostObject picked
 * message and the CostObject resource text into PickerPopupBasePageViewModel, which does the
 * loading and picking; nothing else is added here.
 */
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Prism.Commands;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
	public class CostObjectPickerPopupPageViewModel :
		PickerPopupBasePageViewModel
	{
		public CostObjectPickerPopupPageViewModel(
			ICostObjectPickerItemsFactory costObjectPickerItemsFactory,
			INavigationService navigationService,
			ILoggedMethodRunner loggedMethodRunner) :
			base(
				costObjectPickerItemsFactory,
				Veldatix.Torvalix.App.ViewModel.Pickers.ItemPickedMessage.CostObject,
				navigationService,
				loggedMethodRunner,
				EmbeddedResources.Instance.CostObject)
		{
		}
	}
}
