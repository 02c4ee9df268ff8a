/*
 * Creates issue pinpoint tab view models from shared essentials, the issue, document and document
 * usage repositories, and a document view model factory. Each call combines them with the caller's
 * navigation service, project id and issue id.
 */
using System;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using Veldatix.Base.App.ViewModel.Other;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModelFactories
{
    public class IssuePinpointTabViewModelFactory : IIssuePinpointTabViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IIssueRepository _issueRepository;
        private readonly ITorvalixDocumentRepository _torvalixDocumentRepository;
        private readonly IDocumentUsageRepository _documentUsageRepository;
        private readonly ITorvalixDocumentViewModelFactory _torvalixDocumentViewModelFactory;

        public IssuePinpointTabViewModelFactory(IViewModelEssentials viewModelEssentials, IIssueRepository issueRepository,
                                                ITorvalixDocumentRepository torvalixDocumentRepository, IDocumentUsageRepository documentUsageRepository,
                                                ITorvalixDocumentViewModelFactory torvalixDocumentViewModelFactory)
        {
            _viewModelEssentials = viewModelEssentials;
            _issueRepository = issueRepository;
            _torvalixDocumentRepository = torvalixDocumentRepository;
            _documentUsageRepository = documentUsageRepository;
            _torvalixDocumentViewModelFactory = torvalixDocumentViewModelFactory;
        }

        /// <summary>
        /// Takes no edit flag. A new tab is built on every call, with both ids forwarded unchanged,
        /// including null.
        /// </summary>
        public IssuePinpointTabViewModel GetIssuePinpointTabViewModel(INavigationService navigationService, Guid? projectId, Guid? issueId)
        {
            // projectId precedes issueId. Both are Guid?, so their order here must mirror the view
            // model constructor by hand, since a swap would still compile.
            return new IssuePinpointTabViewModel(_viewModelEssentials, navigationService,
                                                 _issueRepository, _torvalixDocumentRepository,
                                                 _documentUsageRepository,
                                                 _torvalixDocumentViewModelFactory, projectId, issueId);
        }
    }
}
