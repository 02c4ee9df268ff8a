/*
 * Single-select popup for checklists. It hands the checklist factory, the Checklist picked message
 * and the Checklist resource text to PickerPopupBasePageViewModel, which drives loading and
 * picking. The class adds no behaviour of its own.
 */
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Prism.Commands;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
	public class ChecklistPickerPopupPageViewModel :
		PickerPopupBasePageViewModel
	{
		public ChecklistPickerPopupPageViewModel(
			IChecklistPickerItemsFactory checklistPickerItemsFactory,
			INavigationService navigationService,
			ILoggedMethodRunner loggedMethodRunner) :
			base(
				checklistPickerItemsFactory,
				Veldatix.Torvalix.App.ViewModel.Pickers.ItemPickedMessage.Checklist,
				navigationService,
				loggedMethodRunner,
				EmbeddedResources.Instance.Checklist)
		{
		}
	}
}
