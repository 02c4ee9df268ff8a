/*
 * Builds the display tree of a plot's extension lines, with the lines grouped under main group,
 * group and optional sub group header nodes below a single root node. LoadViewModels first orders
 * the lines by the Code of their main group, group and sub group. It then walks them once, opening
 * a new header whenever an id changes. Every node, header or line, is made through
 * getExtensionLineTreeNodeViewModel, so each one is registered with the base class's visibility
 * handler.
 */
using System;
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.ViewModel.Other.TreeNode;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;
using Prism.Services;

namespace Veldatix.Torvalix.App.ViewModel.Other
{
	public class ExtensionLineTreeViewModel : TreeViewModelBase<ExtensionLineViewModel>
	{
		private readonly ISetupRepository _setupRepository;
		private readonly IPlotRepository _plotRepository;
		private readonly IExtensionLineRepository _extensionLineRepository;
		private readonly IExtensionLineViewModelFactory _extensionLineViewModelFactory;
		private readonly IExtensionMainGroupRepository _extensionMainGroupRepository;
		private readonly IExtensionGroupRepository _extensionGroupRepository;
		private readonly IExtensionSubGroupRepository _extensionSubGroupRepository;

		/// <summary>
		/// Supplies the localized caption of the root node.
		/// </summary>
		private readonly EmbeddedResources _res = EmbeddedResources.Instance;
		
		public ExtensionLineTreeViewModel(
			ISetupRepository setupRepository, IPlotRepository plotRepository, 
			IExtensionLineRepository extensionLineRepository, 
			IExtensionMainGroupRepository extensionMainGroupRepository, 
			IExtensionGroupRepository extensionGroupRepository, 
			IExtensionSubGroupRepository extensionSubGroupRepository, 
			IExtensionLineViewModelFactory extensionLineViewModelFactory, 
			ICommandFactory commandFactory, IDeviceService deviceService) : base(commandFactory, deviceService)
		{
			_setupRepository = setupRepository;
			_plotRepository = plotRepository;
			_extensionLineRepository = extensionLineRepository;
			_extensionMainGroupRepository = extensionMainGroupRepository;
			_extensionGroupRepository = extensionGroupRepository;
			_extensionSubGroupRepository = extensionSubGroupRepository;
			_extensionLineViewModelFactory = extensionLineViewModelFactory;
		}

		/// <summary>
		/// Returns null when the plot has no extension lines, because the root node is only created
		/// inside the loop.
		/// </summary>
		public ExtensionLineTreeNodeViewModel LoadViewModels(Guid? plotId, INavigationService navigationService)
		{
			var setup = _setupRepository.Get();

			// plot supplies the phase and edit status passed to every node created below.
			_plotRepository.TryGetById(plotId, out var plot);

			// The plot's lines are passed through DistinctBy_ on OptionId before any grouping.
			var extensionLines = _extensionLineRepository.FindSet(x => x.PlotId == plotId)
				.ToList()
				.DistinctBy_(x=>x.OptionId)
				.ToList();

			// Main group SystemIds ordered by their Code. For example, ids X with Code B and Y
			// with Code A give [Y, X], so lines of Y sort before lines of X through the IndexOf
			// ranks below.
			var sortedExtensionMainGroups = extensionLines
				.Select(x=>x.MainGroupId)
				.ToHashSet_()
				.Select(x=>_extensionMainGroupRepository.GetById(x))
				.OrderBy(x=>x.Code)
				.Select(x=>x.SystemId)
				.ToList();

			var sortedExtensionGroups = extensionLines
				.Select(x=>x.GroupId)
				.ToHashSet_()
				.Select(x=>_extensionGroupRepository.GetById(x))
				.OrderBy(x=>x.Code)
				.Select(x=>x.SystemId).ToList();

			var sortedExtensionSubGroups = extensionLines
				.Select(x=>x.SubGroupId)
				.ToHashSet_()
				.Select(x=>_extensionSubGroupRepository.GetById(x))
				.OrderBy(x=>x.Code)
				.Select(x=>x.SystemId).ToList();

			// Sorting by rank in the three lists keeps lines of the same main group, group and sub
			// group adjacent, which the single pass below relies on to create each header once per
			// run.
			var sortedExtensionLines = extensionLines
				.OrderBy(x=>sortedExtensionMainGroups.IndexOf(x.MainGroupId))
				.ThenBy(x=>sortedExtensionGroups.IndexOf(x.GroupId))
				.ThenBy(x=>sortedExtensionSubGroups.IndexOf(x.SubGroupId))
				.ToList();

			// Ids of the headers opened last; a change against these triggers a new header.
			Guid? lastMainGroupId = null;
			Guid? lastGroupId = null;
			Guid? lastSubGroupId = null;

			ExtensionLineTreeNodeViewModel ate = null;
			ExtensionLineTreeNodeViewModel mainGroup = null;
			ExtensionLineTreeNodeViewModel group = null;
			// Deepest header created so far; each line node is attached to it.
			ExtensionLineTreeNodeViewModel lastNode = null;
			ExtensionLineTreeNodeViewModel subGroup;

			foreach (var sortedExtensionLine in sortedExtensionLines)
			{
				// The root is created on the first line only, and is editable when the plot status
				// is Edit.
				if(ate is null)
				{
					ate = getExtensionLineTreeNodeViewModel(null, navigationService,
						plot.MaintenanceAndRenovationPhase,
						plot.MaintenanceAndRenovationStatus == MaintenanceAndRenovationStatusType.Edit);
					ate.Description = _res.Extensions;
					lastNode = ate;
				}

				//if main group id is changed, if it has a value, then add a tree node for it
				if(ate != null && lastMainGroupId != sortedExtensionLine.MainGroupId && !sortedExtensionLine.MainGroupId.IsNullOrEmpty())
				{
					mainGroup = getExtensionLineTreeNodeViewModel(null, navigationService, plot.MaintenanceAndRenovationPhase, false);
					mainGroup.Description = _extensionMainGroupRepository.GetById(sortedExtensionLine.MainGroupId).Description;
					ate.Children.Add(mainGroup);
					lastMainGroupId = sortedExtensionLine.MainGroupId;
					lastGroupId = null;
					lastSubGroupId = null;
					lastNode = mainGroup;
				}

				//if group id is changed, if it has a value, then add a tree node for it
				if(mainGroup != null && lastGroupId != sortedExtensionLine.GroupId && !sortedExtensionLine.GroupId.IsNullOrEmpty())
				{
					group = getExtensionLineTreeNodeViewModel(null, navigationService, plot.MaintenanceAndRenovationPhase, false);
					group.Description = _extensionGroupRepository.GetById(sortedExtensionLine.GroupId).Description;
					mainGroup.Children.Add(group);
					lastGroupId = sortedExtensionLine.GroupId;
					lastSubGroupId = null;
					lastNode = group;
				}

				//if sub group id is changed, if it has a value, then add a tree node for it
				if(setup.ShowSubGroupForExtensions && group != null && lastSubGroupId != sortedExtensionLine.SubGroupId && !sortedExtensionLine.SubGroupId.IsNullOrEmpty())
				{
					subGroup = getExtensionLineTreeNodeViewModel(null, navigationService, plot.MaintenanceAndRenovationPhase, false);
					subGroup.Description = _extensionSubGroupRepository.GetById(sortedExtensionLine.SubGroupId).Description;
					group.Children.Add(subGroup);
					lastSubGroupId = sortedExtensionLine.SubGroupId;
					lastNode = subGroup;
				}

				// The line node gets the plot's edit status, while the group headers above are
				// created non-editable.
				var n = getExtensionLineTreeNodeViewModel(sortedExtensionLine, navigationService, plot.MaintenanceAndRenovationPhase, plot.MaintenanceAndRenovationStatus == MaintenanceAndRenovationStatusType.Edit);
				lastNode?.Children.Add(n);
			}
			return ate;
		}

		/// <summary>
		/// Header nodes pass a null extensionLine, and each node is registered with
		/// SetVisibilityChangedHandler from the base class before it is returned.
		/// </summary>
		private ExtensionLineTreeNodeViewModel getExtensionLineTreeNodeViewModel(ExtensionLine extensionLine, INavigationService navigationService, MaintenanceAndRenovationPhaseType maintenanceAndRenovationPhase, bool isEditable)
		{
			var viewModel = _extensionLineViewModelFactory.GetExtensionLineTreeNodeViewModel(
				extensionLine,
				navigationService,
				maintenanceAndRenovationPhase,
				isEditable);

			SetVisibilityChangedHandler(viewModel);

			return viewModel;
		}
	}
}
