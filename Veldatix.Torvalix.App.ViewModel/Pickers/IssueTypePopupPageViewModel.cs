/*
 * Single-select popup for issue types. It passes the issue type factory, the IssueType picked
 * message and the IssueType resource text to PickerPopupBasePageViewModel, which handles loading
 * and picking; no members are added.
 */
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Prism.Commands;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
	public class IssueTypePopupPageViewModel :
		PickerPopupBasePageViewModel
	{
		public IssueTypePopupPageViewModel(
			IIssueTypePickerItemsFactory issueTypePickerItemsFactory,
			INavigationService navigationService,
			ILoggedMethodRunner loggedMethodRunner) :
			base(
				issueTypePickerItemsFactory,
				Veldatix.Torvalix.App.ViewModel.Pickers.ItemPickedMessage.IssueType,
				navigationService,
				loggedMethodRunner,
				EmbeddedResources.Instance.IssueType)
		{
		}
	}
}
