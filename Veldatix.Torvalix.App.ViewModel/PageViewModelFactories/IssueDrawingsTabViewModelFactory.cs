/*
 * Builds issue drawings tab view models. Eight services, including a document view model factory
 * and an issue filter service, are held once. Each call to GetIssueDrawingsTabViewModel passes
 * them, with the navigation service and a project id, into a new IssueDrawingsTabViewModel.
 */
using System;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using Veldatix.Base.App.ViewModel.Other;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModelFactories
{
    public class IssueDrawingsTabViewModelFactory : IIssueDrawingsTabViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly ITorvalixDocumentRepository _documentRepository;
        private readonly IDocumentUsageRepository _documentUsageRepository;
        private readonly IIssueRepository _issueRepository;
        private readonly IIssueLinkRepository _issueLinkRepository;
        private readonly IUserSettingsRepository _userSettingsRepository;
        private readonly ITorvalixDocumentViewModelFactory _documentViewModelFactory;
        private readonly IIssueFilterService _issueFilterService;

        /// <summary>
        /// Assigns fields only. Each instance stored here is later shared by every tab this factory
        /// builds.
        /// </summary>
        public IssueDrawingsTabViewModelFactory(IViewModelEssentials viewModelEssentials, ITorvalixDocumentRepository documentRepository,
                                                IDocumentUsageRepository documentUsageRepository, IIssueRepository issueRepository,
                                                IIssueLinkRepository issueLinkRepository, IUserSettingsRepository userSettingsRepository,
                                                ITorvalixDocumentViewModelFactory documentViewModelFactory, IIssueFilterService issueFilterService)
        {
            _viewModelEssentials = viewModelEssentials;
            _documentRepository = documentRepository;
            _documentUsageRepository = documentUsageRepository;
            _issueRepository = issueRepository;
            _issueLinkRepository = issueLinkRepository;
            _userSettingsRepository = userSettingsRepository;
            _documentViewModelFactory = documentViewModelFactory;
            _issueFilterService = issueFilterService;
        }

        /// <summary>
        /// Scoped by projectId alone, with no issue id and no edit flag; projectId is forwarded
        /// unchanged, including null. A new tab is made on every call, so filter or settings state
        /// held inside a tab is not shared through this factory.
        /// </summary>
        public IssueDrawingsTabViewModel GetIssueDrawingsTabViewModel(INavigationService navigationService, Guid? projectId)
        {
            return new IssueDrawingsTabViewModel(_viewModelEssentials, navigationService,
                                                 _documentRepository, _documentUsageRepository, _issueRepository, _issueLinkRepository, _userSettingsRepository,
                                                 _documentViewModelFactory, _issueFilterService,
                                                 projectId);
        }
    }
}
