/*
 * Creates issue comment tab view models from shared essentials, the issue and issue comment
 * repositories and the login service, combined per call with an issue id and edit flag. Unlike the
 * other tab factories shown, no navigation service is taken or passed.
 */
using System;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Veldatix.Base.App.ViewModel.Other;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModelFactories
{
    public class IssueCommentsTabViewModelFactory : IIssueCommentsTabViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IIssueRepository _issueRepository;
        private readonly IIssueCommentRepository _issueCommentRepository;
        private readonly ILogin _login;

        public IssueCommentsTabViewModelFactory(IViewModelEssentials viewModelEssentials, IIssueRepository issueRepository,
                                                IIssueCommentRepository issueCommentRepository, ILogin login)
        {
            _viewModelEssentials = viewModelEssentials;
            _issueRepository = issueRepository;
            _issueCommentRepository = issueCommentRepository;
            _login = login;
        }

        /// <summary>
        /// Each call builds a new tab. The single ILogin instance held here is given to every one,
        /// so all comment tabs see the same login object. issueId is forwarded unchanged.
        /// </summary>
        public IssueCommentsTabViewModel GetCommentsTabViewModel(Guid? issueId, bool isEditable)
        {
            return new IssueCommentsTabViewModel(_viewModelEssentials, _issueRepository,
                                                 _issueCommentRepository, _login,
                                                 issueId, isEditable);
        }
    }
}
