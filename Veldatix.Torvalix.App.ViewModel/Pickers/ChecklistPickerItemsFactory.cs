/*
 * Builds the single-select checklist list for a project. It reads the project id from the
 * navigation parameters and finds the checklist links that point at that project. It then loads
 * the checklists whose SystemId is among the linked ids and maps each one to a PickerItem. No
 * ordering is applied and no none item is added here.
 */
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
	public class ChecklistPickerItemsFactory :
		PickerItemsFactory,
		IChecklistPickerItemsFactory
	{
		private readonly IChecklistRepository _checklistRepository;
		private readonly IChecklistLinkRepository _checklistLinkRepository;

		public ChecklistPickerItemsFactory(
			IChecklistRepository checklistRepository,
			IChecklistLinkRepository checklistLinkRepository)
		{
			_checklistRepository = checklistRepository;
			_checklistLinkRepository = checklistLinkRepository;
		}

		public override async Task<IEnumerable<PickerItem>> GetPickerItemsAsync(
			INavigationParameters contextParameters = null)
		{
			var projectId = contextParameters.RequireValue<System.Guid?>(Veldatix.Torvalix.App.Service.Other.NavigationParameterName.Project);
			var checklistLinks = _checklistLinkRepository
				.FindSet(x =>
					x.LinkedToType == Base.Shared.Model.Enums.LinkedToType.Project
					&& x.LinkedToId == projectId);
			// Select is deferred, so the link query runs only when FindSetByField consumes these
			// ids. A project with links to checklists C1 and C2 yields picker items for exactly
			// those two.
			var checklistIds = checklistLinks.Select(x => x.ChecklistId);
			return await _checklistRepository
				.FindSetByField<Checklist, System.Guid?>("SystemId", checklistIds)
				.ToPickerItems(fabricatePickerItem)
				.AsTask();
		}

		/// <summary>
		/// SystemId is not set here, unlike in the multiselect factories, and the search text
		/// combines Code and Description.
		/// </summary>
		private PickerItem fabricatePickerItem(Model.Models.Checklist e)
		{
			return new PickerItem
			{
				Idx = e.Idx,
				Code = e.Code,
				AdditionalCode = string.Empty,
				Description = e.Description,
				SearchDescription = this.CreateSearchDescription(
					e.Code, e.Description)
			};
		}
	}
}
