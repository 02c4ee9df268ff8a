/*
 * Multiselect popup for elements that carries two optional ids through the picker. Prism calls
 * Initialize with the incoming navigation parameters, and the document and checklist copy ids
 * found there are kept in fields. When the selection is confirmed, the base class calls
 * AddAdditionalParameters, so those ids travel back with the selected element ids to the page that
 * opened the popup.
 */
using System;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Prism.Commands;
using Prism.Navigation;
using static Veldatix.Base.App.ViewModel.Other.NavigationParameterExtensions;
using static Veldatix.Torvalix.App.Service.Other.NavigationParameterName;
using static Veldatix.Base.Shared.Model.Services.SystemExtensions;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
	public class ElementsPickerPopupPageViewModel :
		MultiselectPickerPageViewModel,
		IInitialize
	{
		private Guid? _documentId;
		private Guid? _checklistCopyId;

		public ElementsPickerPopupPageViewModel(
			IElementsPickerItemsFactory factory,
			INavigationService navigationService,
			ILoggedMethodRunner loggedMethodRunner)
			: base(
				factory,
				Veldatix.Torvalix.App.ViewModel.Pickers.ItemPickedMessage.Elements,
				navigationService,
				loggedMethodRunner)
		{
		}

		public void Initialize(INavigationParameters parameters)
		{
			if (parameters.ContainsKey(Document))
			{
				_documentId = parameters.GetValue<Guid?>(Document);
			}

			if (parameters.ContainsKey(ChecklistCopy))
			{
				_checklistCopyId = parameters.GetValue<Guid?>(ChecklistCopy);
			}
		}

		protected override INavigationParameters AddAdditionalParameters(
			INavigationParameters parameters)
		{
			// Ids that IsNullOrEmpty reports as unset are not added. Add is used as returning the
			// parameters, so its result replaces the local.
			if (!_documentId.IsNullOrEmpty())
			{
				parameters = parameters.Add(Document, _documentId);
			}

			if (!_checklistCopyId.IsNullOrEmpty())
			{
				parameters = parameters.Add(ChecklistCopy, _checklistCopyId);
			}

			return parameters;
		}
	}
}
