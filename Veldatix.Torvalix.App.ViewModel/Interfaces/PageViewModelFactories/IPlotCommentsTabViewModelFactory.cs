/*
 * Contract for building a plot's comments tab view model from a nullable plot id and an
 * editability flag.
 */
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface IPlotCommentsTabViewModelFactory
    {
        PlotCommentsTabViewModel GetCommentsTabViewModel(Guid? plotId, bool isEditable);
    }
}
