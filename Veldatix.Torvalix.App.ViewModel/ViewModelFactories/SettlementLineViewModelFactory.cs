/*
 * Produces SettlementLineViewModel instances for the settlement lines of a project. The factory is
 * itself given a documents-ribbon factory and a localization service. It hands both to every view
 * model it builds, so each line can create its own ribbon and localized text. The per-call data
 * are the line, its project, the navigation service, the maintenance-and-renovation phase and an
 * edit flag. Nothing is loaded or calculated here.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;
using Veldatix.Base.App.Interface.Services;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class SettlementLineViewModelFactory : ISettlementLineViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly ISettlementLineRepository _settlementLineRepository;
        private readonly ISettlementLineCommentRepository _settlementLineCommentRepository;
        private readonly ISettlementLineDocumentsRibbonViewModelFactory _documentsRibbonViewModelFactory;
        private readonly ILocalize _localize;

        public SettlementLineViewModelFactory(
            IViewModelEssentials viewModelEssentials,
            ISettlementLineRepository settlementLineRepository,
            ISettlementLineCommentRepository settlementLineCommentRepository,
            ISettlementLineDocumentsRibbonViewModelFactory documentsRibbonViewModelFactory,
            ILocalize localize)
        {
            _viewModelEssentials = viewModelEssentials;
            _settlementLineRepository = settlementLineRepository;
            _settlementLineCommentRepository = settlementLineCommentRepository;
            _documentsRibbonViewModelFactory = documentsRibbonViewModelFactory;
            _localize = localize;
        }

        /// <summary>
        /// The phase is a MaintenanceAndRenovationPhaseType value from the shared model. It and
        /// isEditable are forwarded exactly as given.
        /// </summary>
        public SettlementLineViewModel GetSettlementLineViewModel(
            SettlementLine settlementLine,
            Project project,
            INavigationService navigationService,
            MaintenanceAndRenovationPhaseType maintenanceAndRenovationPhase,
            bool isEditable)
        {
            // The argument order must match the SettlementLineViewModel constructor. The
            // repositories, ribbon factory and localization service in the middle come from this
            // factory's fields; the rest come from the caller.
            return new SettlementLineViewModel(settlementLine, project, _viewModelEssentials, navigationService, 
                _settlementLineRepository, _settlementLineCommentRepository, _documentsRibbonViewModelFactory, _localize,
                maintenanceAndRenovationPhase, isEditable);
        }
    }
}
