/*
 * Builds issue detail tab view models. Nine dependencies are injected once, four of them wrapped
 * in Lazy so that none of those four is created just because a factory or tab exists.
 * GetIssueDetailsTabViewModel joins them with the caller's navigation service, project id, issue
 * id and edit flag in a new IssueDetailsTabViewModel. All tabs made here share the same dependency
 * instances and the same Lazy wrappers.
 */
using System;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using Veldatix.Base.App.ViewModel.Other;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModelFactories
{
    public class IssueDetailsTabViewModelFactory : IIssueDetailsTabViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IIssueRepository _issueRepository;
        private readonly IIssueTypeRepository _issueTypeRepository;
        private readonly IResponsiblePersonRepository _responsiblePersonRepository;
        /// <summary>
        /// This field and the next three hold Lazy wrappers that are passed on as wrappers. Each
        /// underlying object is created at the first Value read by any tab, and is then shared by
        /// every tab from this factory.
        /// </summary>
        private readonly Lazy<IChecklistCopyLinkRepository> _checklistCopyLinkRepository;
        private readonly Lazy<IChecklistCopyRepository> _checklistCopyRepository;
        private readonly Lazy<IChecklistCopyFinisher> _checklistCopyFinisher;
        private readonly Lazy<IAppMainReplicator> _appMainReplicator;
        private readonly IIssueViewModelFactory _issueViewModelFactory;

        /// <summary>
        /// Only stores arguments and never reads Value on the Lazy parameters. Building this
        /// factory therefore does not instantiate the checklist copy services or the replicator.
        /// </summary>
        public IssueDetailsTabViewModelFactory(IViewModelEssentials viewModelEssentials, IIssueRepository issueRepository,
                                               IIssueTypeRepository issueTypeRepository, IResponsiblePersonRepository responsiblePersonRepository,
                                               Lazy<IChecklistCopyLinkRepository> checklistCopyLinkRepository, Lazy<IChecklistCopyRepository> checklistCopyRepository,
                                               Lazy<IChecklistCopyFinisher> checklistCopyFinisher, Lazy<IAppMainReplicator> appMainReplicator,
                                               IIssueViewModelFactory issueViewModelFactory)
        {
            _viewModelEssentials = viewModelEssentials;
            _issueRepository = issueRepository;
            _issueTypeRepository = issueTypeRepository;
            _responsiblePersonRepository = responsiblePersonRepository;
            _checklistCopyLinkRepository = checklistCopyLinkRepository;
            _checklistCopyRepository = checklistCopyRepository;
            _checklistCopyFinisher = checklistCopyFinisher;
            _appMainReplicator = appMainReplicator;
            _issueViewModelFactory = issueViewModelFactory;
        }

        /// <summary>
        /// Returns a new tab per call. projectId and issueId are both Guid?, so a caller swapping
        /// them still compiles and passes the issue id where the project id is expected.
        /// </summary>
        public IssueDetailsTabViewModel GetIssueDetailsTabViewModel(INavigationService navigationService, Guid? projectId, Guid? issueId, bool isEditable)
        {
            // The ids must stay in projectId, issueId order to match the view model constructor.
            // The compiler cannot detect a swap because both are Guid?.
            return new IssueDetailsTabViewModel(_viewModelEssentials, navigationService,
                                                _issueRepository, _issueTypeRepository, _responsiblePersonRepository,
                                                _checklistCopyLinkRepository, _checklistCopyRepository, _checklistCopyFinisher,
                                                _appMainReplicator, _issueViewModelFactory,
                                                projectId, issueId, isEditable);
        }
    }
}
