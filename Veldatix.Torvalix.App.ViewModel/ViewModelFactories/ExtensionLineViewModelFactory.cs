/*
 * Supplies three related view model types for extension lines: a plain line view model, a tree
 * node that wraps one, and the tree that holds the nodes. The line repository, comment repository,
 * ribbon factory and localizer feed the line view models. The setup, plot and group repositories
 * and the device service are held only to pass on to the tree. The tree receives this factory, so
 * it can create its nodes through GetExtensionLineTreeNodeViewModel. Nodes in turn use
 * GetExtensionLineViewModel for their payload.
 */
using System;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Other;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;
using Prism.Services;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class ExtensionLineViewModelFactory : IExtensionLineViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        /// <summary>
        /// The setup, plot, main group, group and sub group repositories are used only by
        /// GetExtensionLineTreeViewModel and are not read anywhere else in this class.
        /// </summary>
        private readonly ISetupRepository _setupRepository;
        private readonly IPlotRepository _plotRepository;
        private readonly IExtensionLineRepository _extensionLineRepository;
        private readonly IExtensionMainGroupRepository _extensionMainGroupRepository;
        private readonly IExtensionGroupRepository _extensionGroupRepository;
        private readonly IExtensionSubGroupRepository _extensionSubGroupRepository;
        private readonly IExtensionLineCommentRepository _extensionLineCommentRepository;
        private readonly IExtensionLineDocumentsRibbonViewModelFactory _documentsRibbonViewModelFactory;
        /// <summary>
        /// Shared by tree nodes and the tree itself. The line view models do not receive it.
        /// </summary>
        private readonly ICommandFactory _commandFactory;
        private readonly IDeviceService _deviceSevice;
        private readonly ILocalize _localize;

        public ExtensionLineViewModelFactory(IViewModelEssentials viewModelEssentials,
            ISetupRepository setupRepository, IPlotRepository plotRepository,
            IExtensionLineRepository extensionLineRepository, IExtensionMainGroupRepository extensionMainGroupRepository,
            IExtensionGroupRepository extensionGroupRepository, IExtensionSubGroupRepository extensionSubGroupRepository,
            IExtensionLineCommentRepository extensionLineCommentRepository, IExtensionLineDocumentsRibbonViewModelFactory documentsRibbonViewModelFactory,
            ICommandFactory commandFactory, IDeviceService deviceSevice, ILocalize localize)
        {
            _viewModelEssentials = viewModelEssentials;
            _setupRepository = setupRepository;
            _plotRepository = plotRepository;
            _extensionLineRepository = extensionLineRepository;
            _extensionMainGroupRepository = extensionMainGroupRepository;
            _extensionGroupRepository = extensionGroupRepository;
            _extensionSubGroupRepository = extensionSubGroupRepository;
            _extensionLineCommentRepository = extensionLineCommentRepository;
            _documentsRibbonViewModelFactory = documentsRibbonViewModelFactory;
            _commandFactory = commandFactory;
            _deviceSevice = deviceSevice;
            _localize = localize;
        }

        /// <summary>
        /// The phase value is forwarded unchanged. The factory does not restrict which
        /// MaintenanceAndRenovationPhaseType values are accepted.
        /// </summary>
        public ExtensionLineViewModel GetExtensionLineViewModel(ExtensionLine extensionLine, INavigationService navigationService, MaintenanceAndRenovationPhaseType maintenanceAndRenovationPhase,
            bool isEditable)
        {
            return new ExtensionLineViewModel(extensionLine, _viewModelEssentials, navigationService,
                _extensionLineRepository, _extensionLineCommentRepository, _documentsRibbonViewModelFactory,
                _localize, maintenanceAndRenovationPhase, isEditable);
        }

        /// <summary>
        /// A null extensionLine still produces a node, but one whose wrapped view model is null
        /// instead of a line view model. Callers can therefore build nodes that carry no line.
        /// Otherwise the node's view model is built exactly as GetExtensionLineViewModel would
        /// build it.
        /// </summary>
        public ExtensionLineTreeNodeViewModel GetExtensionLineTreeNodeViewModel(ExtensionLine extensionLine, INavigationService navigationService, MaintenanceAndRenovationPhaseType maintenanceAndRenovationPhase,
            bool isEditable)
        {
            // The Id is a fresh Guid on every call, so two nodes built for the same ExtensionLine
            // never share an Id. Code that matches nodes must not expect the Id to be derived from
            // the line.
            return new ExtensionLineTreeNodeViewModel(extensionLine != null ? GetExtensionLineViewModel(extensionLine, navigationService, maintenanceAndRenovationPhase, isEditable) : null, _commandFactory)
            {
                Id = Guid.NewGuid()
            };
        }

        /// <summary>
        /// Passing this lets the tree call back into the factory to create its nodes and their line
        /// view models. A new tree is returned on every call, with no state carried over from
        /// earlier trees.
        /// </summary>
        public ExtensionLineTreeViewModel GetExtensionLineTreeViewModel()
        {
            return new ExtensionLineTreeViewModel(_setupRepository, _plotRepository,
                _extensionLineRepository,
                _extensionMainGroupRepository, _extensionGroupRepository, _extensionSubGroupRepository, this,
                _commandFactory, _deviceSevice);
        }
    }
}
