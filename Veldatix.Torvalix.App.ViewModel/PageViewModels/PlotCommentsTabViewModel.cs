/*
 * Tab version of the plot comments list. It receives the plot id and the editable flag through its
 * constructor instead of navigation parameters, and it loads its comments right away.
 */
using System;
using System.Collections.Generic;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class PlotCommentsTabViewModel : CommentsPageViewModelBase<PlotComment>
    {
        public PlotCommentsTabViewModel(IViewModelEssentials viewModelEssentials, IPlotCommentRepository plotCommentRepository,
            ILogin login, Guid? plotId, bool isEditable)
            : base(viewModelEssentials, plotCommentRepository, login)
        {
            // The order matters here: ParentId must be assigned before ReloadViewModels, because
            // GetComments filters by it.
            ParentId = plotId;
            IsEditable = isEditable;
            ReloadViewModels();
        }

        protected override IEnumerable<PlotComment> GetComments() => CommentRepository.FindSet(x => x.PlotId == ParentId);
    }
}
