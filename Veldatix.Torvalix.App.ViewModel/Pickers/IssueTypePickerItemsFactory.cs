/*
 * Builds the single-select issue type list from every stored issue type. Each one is mapped to a
 * picker item searchable by Code and Description, and a none item is added when the navigation
 * parameters ask for it.
 */
using System.Collections.Generic;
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
	public class IssueTypePickerItemsFactory :
		PickerItemsFactory,
		IIssueTypePickerItemsFactory
	{
		private readonly IIssueTypeRepository _issueTypeRepository;

		public IssueTypePickerItemsFactory(
			IIssueTypeRepository issueTypeRepository)
		{
			_issueTypeRepository = issueTypeRepository;
		}

		public override async Task<IEnumerable<PickerItem>> GetPickerItemsAsync(
			INavigationParameters contextParameters = null)
		{
			// No filter or sort is applied, so items keep whatever order FindAll yields. Unlike
			// the other factories, no context parameter is required.
			var result = _issueTypeRepository.FindAll().ToPickerItems(fabricatePickerItem);

			result = contextParameters.GetIncludeNone()
				? AddNonePickerItem(result)
				: result;

			return await result.AsTask();
		}

		private PickerItem fabricatePickerItem(IssueType e)
		{
			return new PickerItem
			{
				Idx = e.Idx,
				Code = e.Code,
				AdditionalCode = string.Empty,
				Description = e.Description,
				SearchDescription = this.CreateSearchDescription(e.Code, e.Description)
			};
		}
	}
}
