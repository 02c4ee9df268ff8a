/*
 * Produces ChecklistCopyLineViewModel objects in two variants that share every constructor
 * argument except the final boolean. The repositories, the documents ribbon factory, the localizer
 * and the feature controller are injected once and reused for every line. The dependency manager,
 * the project id and editability differ per call. Callers pick the variant by method rather than
 * by passing the flag themselves, which keeps the meaning of that flag inside
 * ChecklistCopyLineViewModel.
 */
using System;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.FeatureToggles;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class ChecklistCopyLineViewModelFactory : IChecklistCopyLineViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IChecklistCopyLineRepository _checklistCopyLineRepository;
        /// <summary>
        /// Kept as a Lazy wrapper and forwarded without reading Value, so the option value
        /// repository is only created if a view model actually asks for it, not when the factory or
        /// a line is built.
        /// </summary>
        private readonly Lazy<IChecklistOptionValueRepository> _checklistOptionValueRepository;
        private readonly IChecklistCopyLineCommentRepository _checklistCopyLineCommentRepository;
        private readonly IIssueLinkRepository _issueLinkRepository;
        /// <summary>
        /// This factory is handed to each line view model so the line can build its own documents
        /// ribbon.
        /// </summary>
        private readonly IChecklistCopyLineDocumentsRibbonViewModelFactory _documentsRibbonViewModelFactory;
        private readonly ILocalize _localize;
        private readonly IAppFeatureController _appFeatureController;

        public ChecklistCopyLineViewModelFactory(IViewModelEssentials viewModelEssentials,
            IChecklistCopyLineRepository checklistCopyLineRepository,
            Lazy<IChecklistOptionValueRepository> checklistOptionValueRepository,
            IChecklistCopyLineCommentRepository checklistCopyLineCommentRepository,
            IIssueLinkRepository issueLinkRepository, IChecklistCopyLineDocumentsRibbonViewModelFactory documentsRibbonViewModelFactory,
            ILocalize localize, IAppFeatureController appFeatureController)
        {
            _viewModelEssentials = viewModelEssentials;
            _checklistCopyLineRepository = checklistCopyLineRepository;
            _checklistOptionValueRepository = checklistOptionValueRepository;
            _checklistCopyLineCommentRepository = checklistCopyLineCommentRepository;
            _issueLinkRepository = issueLinkRepository;
            _documentsRibbonViewModelFactory = documentsRibbonViewModelFactory;
            _localize = localize;
            _appFeatureController = appFeatureController;
        }

        /// <summary>
        /// Passes true as the last constructor argument, the only difference from
        /// GetChecklistCopyLineViewModel. Any saving this variant gives depends on how
        /// ChecklistCopyLineViewModel treats that flag. projectId may be null and is forwarded
        /// unchecked.
        /// </summary>
        public ChecklistCopyLineViewModel GetLightweightChecklistCopyLineViewModel(ChecklistCopyLine checklistCopyLine, INavigationService navigationService, IChecklistDependencyMgt checklistDependencyMgt, Guid? projectId,
            bool isEditable)
        {
            return new ChecklistCopyLineViewModel(checklistCopyLine, _viewModelEssentials, navigationService, _checklistCopyLineRepository,
                _checklistOptionValueRepository, _checklistCopyLineCommentRepository, _issueLinkRepository, checklistDependencyMgt, _documentsRibbonViewModelFactory,
                _localize, _appFeatureController, projectId, isEditable, true);
        }

        /// <summary>
        /// Same arguments as the lightweight variant, but with false as the final flag. Changing
        /// the argument order here must be mirrored in GetLightweightChecklistCopyLineViewModel,
        /// because both rely on the same positional constructor.
        /// </summary>
        public ChecklistCopyLineViewModel GetChecklistCopyLineViewModel(ChecklistCopyLine checklistCopyLine, INavigationService navigationService, IChecklistDependencyMgt checklistDependencyMgt, Guid? projectId,
            bool isEditable)
        {
            return new ChecklistCopyLineViewModel(checklistCopyLine, _viewModelEssentials, navigationService, _checklistCopyLineRepository,
                _checklistOptionValueRepository, _checklistCopyLineCommentRepository, _issueLinkRepository, checklistDependencyMgt, _documentsRibbonViewModelFactory,
                _localize, _appFeatureController, projectId, isEditable, false);
        }
    }
}
