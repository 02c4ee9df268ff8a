/*
 * Contract for building a plot's documents tab view model from a navigation service, a nullable
 * plot id and an editability flag.
 */
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface IPlotDocumentsTabViewModelFactory
    {
        PlotDocumentsTabViewModel GetDocumentsTabViewModel(INavigationService navigationService, Guid? plotId, bool isEditable);
    }
}
