/*
 * Creates IssueViewModel instances and fills in two display strings that the view model does not
 * resolve itself. The issue type description is looked up in the issue type repository. The
 * responsible person's name is found by matching both project and person number. Each lookup runs
 * only when the issue carries the matching code. A failed lookup leaves the property at whatever
 * the view model constructor set.
 */
using System;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class IssueViewModelFactory : IIssueViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IIssueRepository _issueRepository;
        private readonly Lazy<IIssueLinkRepository> _issueLinkRepository;
        private readonly IIssueTypeRepository _issueTypeRepository;
        private readonly IResponsiblePersonRepository _responsiblePersonRepository;
        private readonly IEnumDictionary _enumDictionary;
        private readonly ILocalize _localize;

        public IssueViewModelFactory(IViewModelEssentials viewModelEssentials, IIssueRepository issueRepository,
            IIssueTypeRepository issueTypeRepository, Lazy<IIssueLinkRepository> issueLinkRepository,
            IResponsiblePersonRepository responsiblePersonRepository, IEnumDictionary enumDictionary, ILocalize localize)
        {
            _viewModelEssentials = viewModelEssentials;
            _issueRepository = issueRepository;
            _issueLinkRepository = issueLinkRepository;
            _issueTypeRepository = issueTypeRepository;
            _responsiblePersonRepository = responsiblePersonRepository;
            _enumDictionary = enumDictionary;
            _localize = localize;
        }

        public IssueViewModel GetIssueViewModel(Issue issue, INavigationService navigationService,
            bool isEditable, Action<int?> onAfterDeleteAction, Action<DateTime?> onTabletDetailsNavigated)
        {
            var result = new IssueViewModel(issue, _viewModelEssentials, navigationService, _issueRepository, _issueLinkRepository, _enumDictionary, _localize, isEditable, onAfterDeleteAction, onTabletDetailsNavigated);
            // The lookup is skipped when IssueType fails the IsNullOrEmpty check.
            // IssueTypeDescription is assigned only when TryGet finds a match.
            if (!issue.IssueType.IsNullOrEmpty() && _issueTypeRepository.TryGet(issue.IssueType!, out var issueType))
            {
                result.IssueTypeDescription = issueType.Description;
            }

            if (!issue.ResponsiblePerson.IsNullOrEmpty())
            {
                // The search matches on ProjectId and No together. The same person number in
                // another project does not count, so an issue whose project has no such person
                // gets no name.
                if (_responsiblePersonRepository.TryGet(x => x.ProjectId == issue.ProjectId && x.No == issue.ResponsiblePerson, out var responsiblePerson))
                {
                    // If SubcontractorName is null or empty, no separator is added and the null
                    // concatenates as nothing. For example, Name "N" with subcontractor "S" gives
                    // "N, S", while Name "N" with an empty subcontractor gives "N".
                    result.ResponsiblePersonName = responsiblePerson!.Name + (string.IsNullOrEmpty(responsiblePerson.SubcontractorName) ? "" : ", ") + responsiblePerson.SubcontractorName;
                }
            }
            return result;
        }
    }
}
