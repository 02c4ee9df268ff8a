/*
 * Supplies the multiselect element list for one project. Every element of that project becomes a
 * SelectablePickerItemViewModel bound to the caller's change callback. Elements whose code is
 * among the already chosen codes start selected. SystemId is copied onto each item because the
 * popup later returns the SystemId of each selected item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Prism.Navigation;
using static Veldatix.Base.App.ViewModel.Other.NavigationParameterExtensions;
using static Veldatix.Torvalix.App.Service.Other.NavigationParameterName;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
	public class ElementsPickerItemsFactory :
		MultiselectPickerItemsFactory,
		IElementsPickerItemsFactory
	{
		private readonly IElementRepository _elementRepository;

		public ElementsPickerItemsFactory(IElementRepository elementRepository)
		{
			_elementRepository = elementRepository;
		}

		public override async Task<IEnumerable<SelectablePickerItemViewModel>> GetPickerItemsAsync(
			Action onItemSelectChanged,
			INavigationParameters contextParameters = null)
		{
			var projectId = contextParameters.RequireValue<Guid?>(Veldatix.Torvalix.App.Service.Other.NavigationParameterName.Project);
			var selectedElementCodes = contextParameters
				.RequireValue<IEnumerable<string>>(Elements);

			return await _elementRepository
				.FindSet(x => x.ProjectId == projectId)
				.ToPickerItems(
					x => new SelectablePickerItemViewModel(onItemSelectChanged)
					{
						IsSelected = selectedElementCodes != null &&
						             selectedElementCodes.Any(c => c.Equals(x.Code)),
						PickerItem = fabricatePickerItem(x)
					})
				.AsTask();
		}

		private PickerItem fabricatePickerItem(Element e)
		{
			return new PickerItem
			{
				SystemId = e.SystemId,
				Idx = e.Idx,
				Code = e.Code,
				AdditionalCode = string.Empty,
				Description = e.Description,
				SearchDescription = this.CreateSearchDescription(e.Code)
			};
		}
	}
}
