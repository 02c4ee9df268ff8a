/*
 * Shows the comments of one checklist copy line, built on CommentsPageViewModelBase with the
 * comment repository and the login. Initialize takes the line id, the editability and the title
 * from the navigation parameters and then reloads. GetComments selects the comments whose
 * ChecklistCopyLineId equals that id.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.App.Interface.Other;
using Prism.Navigation;
using System.Collections.Generic;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.Model.Enums;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ChecklistCopyLineCommentsPageViewModel : CommentsPageViewModelBase<ChecklistCopyLineComment>, IInitialize
    {
        public string Title { get; private set; }

        public ChecklistCopyLineCommentsPageViewModel(
            IViewModelEssentials viewModelEssentials, 
            IChecklistCopyLineCommentRepository checklistCopyLineCommentRepository, 
            ILogin login) : base(viewModelEssentials, checklistCopyLineCommentRepository, login)
        {
        }

        public void Initialize(INavigationParameters parameters)
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without a SystemId, no parent, title or editability is taken from the parameters
                // and nothing is reloaded.
                if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                {
                    return;
                }

                ParentId = parameters.GetValue<System.Guid?>(NavigationParameterNameBase.SystemId);
                IsEditable = parameters.GetIsEditable();
                Title = parameters.GetValue<string>(NavigationParameterNameBase.Title);
                // Runs after ParentId and IsEditable are set, so the reload works with this line's
                // values.
                ReloadViewModels();
            });
        }

        protected override IEnumerable<ChecklistCopyLineComment> GetComments()
        {
            // Matches on ParentId, so while it is unset no line's comments are tied to this page.
            return CommentRepository.FindSet(x => x.ChecklistCopyLineId == ParentId);
        }
    }
}
