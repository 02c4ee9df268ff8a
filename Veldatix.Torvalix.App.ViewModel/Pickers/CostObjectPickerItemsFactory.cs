/*
 * Builds the single-select cost object list for one cost type, read from the navigation
 * parameters. Matching cost objects are sorted by Code and mapped to picker items. When the
 * parameters ask for it, a none item is added before the list is returned as a task.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Veldatix.Torvalix.App.ViewModel.Pickers;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;
using static Veldatix.Base.App.ViewModel.Other.NavigationParameterExtensions;
using static Veldatix.Torvalix.App.Service.Other.NavigationParameterName;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
	public class CostObjectPickerItemsFactory :
		PickerItemsFactory,
		ICostObjectPickerItemsFactory
	{
		private readonly ICostObjectRepository _costObjectRepository;

		public CostObjectPickerItemsFactory(ICostObjectRepository costObjectRepository)
		{
			_costObjectRepository = costObjectRepository;
		}

		public override async Task<IEnumerable<PickerItem>> GetPickerItemsAsync(
			INavigationParameters contextParameters = null)
		{
			CostTypeType costType = contextParameters.RequireValue<CostTypeType>(CostType);
			var result = _costObjectRepository
				.FindSet(x => x.CostType == costType)
				.OrderBy(x => x.Code)
				.ToPickerItems(fabricatePickerItem);

			// The none item is added after OrderBy, so the Code sort does not place it.
			result = contextParameters.GetIncludeNone()
				? AddNonePickerItem(result)
				: result;

			return await result.AsTask();
		}

		/// <summary>
		/// Cost objects carry a Name rather than a Description, so Name fills both Description and
		/// the search text.
		/// </summary>
		private PickerItem fabricatePickerItem(CostObject e)
		{
			return new PickerItem
			{
				Idx = e.Idx,
				Code = e.Code,
				AdditionalCode = string.Empty,
				Description = e.Name,
				SearchDescription = this.CreateSearchDescription(e.Code, e.Name),
			};
		}
	}
}
