/*
 * Base for the multiselect popups. It adds a back command and a ready command, and it toggles an
 * item's selection whenever the view assigns SelectedPickerItem. On ready, it lets subclasses add
 * parameters through AddAdditionalParameters, then navigates back with the SystemIds of all
 * selected items, keyed by the picked message.
 */
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.Interfaces.PickerBase;
using Veldatix.Base.App.ViewModel.PickerBase;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Linq;
using Veldatix.Base.App.ViewModel.Other;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
	public abstract class MultiselectPickerPageViewModel :
		MultiselectPickerBasePageViewModel
	{
		protected MultiselectPickerPageViewModel(
			IMultiselectPickerItemsFactory factory,
			ItemPickedMessageBase itemPickedMessage,
			INavigationService navigationService,
			ILoggedMethodRunner loggedMethodRunner)
			: base(
				factory,
				itemPickedMessage,
				navigationService,
				loggedMethodRunner)
		{
			NavigateBackCommand = new DelegateCommand(navigateBack);
			ReadyCommand = new DelegateCommand(confirmSelection);
		}

		public DelegateCommand
			NavigateBackCommand { get; set; }

		public DelegateCommand
			ReadyCommand { get; set; }

		public SelectablePickerItemViewModel SelectedPickerItem
		{
			set
			{
				// Null is ignored and each assignment flips the flag, so setting the same item
				// twice leaves it as it was.
				if (value != null)
				{
					value.IsSelected = !value.IsSelected;
				}
			}
		}

		private void navigateBack()
		{
			LoggedMethodRunner.TryCatchMethod(
				async () => await NavigationService.GoBackAsync());
		}

		private void confirmSelection()
		{
			// The query is deferred, so IsSelected is read when the receiver enumerates the ids,
			// not at this point.
			var selectedIds =
				from item in AllItems
				where item.IsSelected
				select item.PickerItem.SystemId;

			var navigationParameters = new NavigationParameters()
				.Add(ItemPickedMessage, selectedIds);

			LoggedMethodRunner.TryCatchMethod(
				async () => await NavigationService.GoBackAsync(
					AddAdditionalParameters(navigationParameters)));
		}
	}
}
