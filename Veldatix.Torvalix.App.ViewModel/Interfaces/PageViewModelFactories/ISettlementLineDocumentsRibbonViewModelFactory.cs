/*
 * Contract for building a settlement line's documents ribbon view model from nullable project and
 * line ids and an editability flag.
 */
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface ISettlementLineDocumentsRibbonViewModelFactory
    {
        SettlementLineDocumentsRibbonViewModel GetDocumentsRibbonViewModel(INavigationService navigationService, Guid? projectId, Guid? settlementLineId, bool isEditable);
    }
}
