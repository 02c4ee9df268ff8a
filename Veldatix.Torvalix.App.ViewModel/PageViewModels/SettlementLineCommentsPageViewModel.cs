/*
 * Comment list for one settlement line, set up from navigation parameters. Initialize reads the
 * parent line id, editability and title, then loads the comments whose BaseLineId equals that id.
 * The whole setup runs inside the logged method runner.
 */
using System;
using System.Collections.Generic;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.App.Service.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class SettlementLineCommentsPageViewModel : CommentsPageViewModelBase<SettlementLineComment>, IInitialize
    {
        public SettlementLineCommentsPageViewModel(IViewModelEssentials viewModelEssentials,
            ISettlementLineCommentRepository settlementLineCommentRepository, ILogin login)
            : base(viewModelEssentials, settlementLineCommentRepository, login)
        {
        }

        public string Title { get; private set; }

        public void Initialize(INavigationParameters parameters)
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without a SystemId parameter the page is left unset: no parent id, no title and
                // no comments loaded.
                if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                {
                    return;
                }

                // The parent id set here is what GetComments filters on, so it must be assigned
                // before ReloadViewModels runs.
                ParentId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);
                IsEditable = parameters.GetIsEditable();
                Title = parameters.GetValue<string>(NavigationParameterNameBase.Title);

                ReloadViewModels();
            });
        }

        protected override IEnumerable<SettlementLineComment> GetComments()
        {
            // Comments are matched by BaseLineId against the parent line id, not by their own id.
            return CommentRepository.FindSet(x => x.BaseLineId == ParentId);
        }
    }
}
