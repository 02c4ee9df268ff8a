/*
 * Supplies the multiselect extension list for one house model, read from the navigation
 * parameters. Each extension of that model is wrapped in a SelectablePickerItemViewModel tied to
 * the change callback and given an ExtensionPickerItem that includes formatted price text. Unlike
 * the elements factory, nothing is preselected here.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Prism.Navigation;
using static Veldatix.Base.App.ViewModel.Other.NavigationParameterExtensions;
using static Veldatix.Torvalix.App.Service.Other.NavigationParameterName;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
	public class ExtensionsPickerItemsFactory :
		MultiselectPickerItemsFactory,
		IExtensionsPickerItemsFactory
	{
		private readonly IExtensionRepository _extensionRepository;

		/// <summary>
		/// Shared resource instance that provides the price label text.
		/// </summary>
		private readonly EmbeddedResources _res = EmbeddedResources.Instance;

		public ExtensionsPickerItemsFactory(IExtensionRepository extensionRepository)
		{
			_extensionRepository = extensionRepository;
		}

		public override async Task<IEnumerable<SelectablePickerItemViewModel>> GetPickerItemsAsync(
			Action onItemSelectChanged,
			INavigationParameters contextParameters = null)
		{
			var houseModelId = contextParameters.RequireValue<Guid?>(Veldatix.Torvalix.App.Service.Other.NavigationParameterName.HouseModel);
			return await _extensionRepository
				.FindSet(x => x.HouseModelId == houseModelId)
				.ToPickerItems(x => new SelectablePickerItemViewModel(onItemSelectChanged)
				{
					PickerItem = fabricatePickerItem(x)
				})
				.AsTask();
		}
		
		private PickerItem fabricatePickerItem(Extension e)
		{
			var pickerItem = new ExtensionPickerItem
			{
				SystemId = e.SystemId,
				Idx = e.Idx,
				Code = e.Code,
				AdditionalCode = string.Empty,
				Description = e.Description,
				SearchDescription = this.CreateSearchDescription(e.Code),
				SalesPriceIncl = e.SalesPriceIncl.HasValue
					? $"{_res.Price} {e.SalesPriceIncl:N}"
					: string.Empty,
			};

			return pickerItem;
		}
	}
}
