/*
 * Full page listing one plot's comments. Prism calls Initialize, which reads the plot id, the
 * editable flag and the title from the navigation parameters and then loads the comments. The work
 * runs inside the essentials' LoggedMethodRunner.TryCatchMethod.
 */
using System;
using System.Collections.Generic;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Other;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class PlotCommentsPageViewModel : CommentsPageViewModelBase<PlotComment>, IInitialize
    {
        public PlotCommentsPageViewModel(IViewModelEssentials viewModelEssentials, 
            IPlotCommentRepository plotCommentRepository, ILogin login) 
            : base(viewModelEssentials, plotCommentRepository, login)
        {
        }

        public string Title { get; private set; }

        public void Initialize(INavigationParameters parameters)
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without a SystemId the method returns early, so ParentId, IsEditable and Title
                // keep their previous values and nothing is loaded.
                if (!parameters.ContainsKey(Base.App.Service.Other.NavigationParameterNameBase.SystemId))
                {
                    return;
                }

                // ParentId has to be set before ReloadViewModels, because GetComments filters on
                // it.
                ParentId = parameters.GetValue<Guid?>(Base.App.Service.Other.NavigationParameterNameBase.SystemId);
                IsEditable = parameters.GetIsEditable();
                Title = parameters.GetValue<string>(Base.App.Service.Other.NavigationParameterNameBase.Title);
                ReloadViewModels();
            });
        }

        /// <summary>
        /// Selects the comments whose PlotId equals ParentId.
        /// </summary>
        protected override IEnumerable<PlotComment> GetComments() => CommentRepository.FindSet(x => x.PlotId == ParentId);
    }
}
