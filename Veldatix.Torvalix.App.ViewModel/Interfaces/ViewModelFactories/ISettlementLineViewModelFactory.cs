/*
 * Contract for wrapping a SettlementLine in its view model.
 */
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories
{
    public interface ISettlementLineViewModelFactory
    {
        /// <summary>
        /// Takes the whole Project rather than an id, plus the same maintenance and renovation
        /// phase enum the extension line factory takes.
        /// </summary>
        SettlementLineViewModel GetSettlementLineViewModel(SettlementLine settlementLine, 
            Project project, INavigationService navigationService, MaintenanceAndRenovationPhaseType maintenanceAndRenovationPhase, bool isEditable);
    }
}
