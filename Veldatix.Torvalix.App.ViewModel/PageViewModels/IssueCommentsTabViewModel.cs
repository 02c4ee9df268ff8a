/*
 * Shows the comments of a single issue in a tab and only allows editing while that issue is not
 * solved.
 */
using System;
using System.Collections.Generic;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Base.App.ViewModel.Other;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class IssueCommentsTabViewModel :
        CommentsPageViewModelBase<IssueComment>, IPageAppearanceAware
    {
        private readonly IIssueRepository _issueRepository;

        public IssueCommentsTabViewModel(IViewModelEssentials viewModelEssentials, IIssueRepository issueRepository,
            IIssueCommentRepository issueCommentRepository, ILogin login, Guid? issueId, bool isEditable) :
            base(viewModelEssentials, issueCommentRepository, login)
        {
            _issueRepository = issueRepository;
            ParentId = issueId;
            IsEditable = isEditable;
            // The comments are loaded once, when the view model is built.
            ReloadViewModels();
        }

        public void OnPageAppearing()
        {
            var currentIssue = _issueRepository.GetById(ParentId);
            // The issue is read again on every appearance, so a status change made elsewhere takes
            // effect: Solved gives read-only, any other status gives editable.
            IsEditable = !(currentIssue.Status == Shared.Model.Enums.IssueStatusType.Solved);
        }
        
        public void OnPageDisappearing()
        {
        }

        protected override IEnumerable<IssueComment> GetComments()
        {
            // Only comments whose IssueId matches the parent issue are returned.
            return CommentRepository.FindSet(x => x.IssueId == ParentId);
        }
    }
}
