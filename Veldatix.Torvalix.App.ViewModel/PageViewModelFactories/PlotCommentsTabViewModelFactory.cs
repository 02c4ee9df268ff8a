/*
 * Creates the comments tab view model for a plot from an injected comment repository and login,
 * plus a plot id and editability flag given on each call.
 */
using System;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModelFactories
{
    public class PlotCommentsTabViewModelFactory
        : IPlotCommentsTabViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IPlotCommentRepository _plotCommentRepository;
        private readonly ILogin _login;

        public PlotCommentsTabViewModelFactory(IViewModelEssentials viewModelEssentials,
            IPlotCommentRepository plotCommentRepository,
            ILogin login
        )
        {
            _viewModelEssentials = viewModelEssentials;
            _plotCommentRepository = plotCommentRepository;
            _login = login;
        }

        /// <summary>
        /// Unlike the other tab factories, this takes no navigation service. The plotId, which may
        /// be null, and the isEditable flag go straight through, so each call yields a new view
        /// model.
        /// </summary>
        public PlotCommentsTabViewModel GetCommentsTabViewModel(Guid? plotId, bool isEditable)
        {
            return new PlotCommentsTabViewModel(_viewModelEssentials, _plotCommentRepository, _login, plotId, isEditable);
        }
    }
}
