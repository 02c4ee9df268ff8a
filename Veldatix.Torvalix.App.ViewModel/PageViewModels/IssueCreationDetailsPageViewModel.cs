/*
 * Drives the first step of creating an issue. Initialize reads the project, the linked-to type and
 * the linked-to id from the navigation parameters and wraps a new, unsaved Issue in an
 * IssueViewModel. OnNavigatedTo copies texts and picker results sent back by other pages onto that
 * issue. NextCommand saves the issue (insert and link the first time, modify afterwards), replaces
 * any checklist copy linked to it, and opens either the photos page or the drawings page.
 * Initialize must have built IssueViewModel before OnNavigatedTo or NextCommand use it.
 */
using System;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Pickers;
using Prism.Commands;
using Prism.Navigation;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.Shared.Model.Enums;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Prism.Common;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class IssueCreationDetailsPageViewModel : NavigatedAwarePageViewModel, IInitialize
    {
        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IIssueRepository _issueRepository;
        private readonly IIssueLinkRepository _issueLinkRepository;
        private readonly IIssueTypeRepository _issueTypeRepository;
        private readonly IResponsiblePersonRepository _responsiblePersonRepository;
        private readonly IChecklistRepository _checklistRepository;
        private readonly IChecklistCopyRepository _checklistCopyRepository;
        private readonly IChecklistCopyLineRepository _checklistCopyLineRepository;
        private readonly IChecklistCopyLinkRepository _checklistCopyLinkRepository;
        private readonly IChecklistTemplateVersionRepository _checklistTemplateVersionRepository;
        private readonly ILinkHelper _linkHelper;
        private readonly IChecklistCopyCreator _checklistCopyCreator;
        private readonly IIssueViewModelFactory _issueViewModelFactory;
        private readonly ILogin _login;

        /// <summary>
        /// Set in Initialize and reused across every later return to this page, so edits gather on
        /// the same entity.
        /// </summary>
        private IssueViewModel _issueViewModel;
        private Guid? _projectId;
        /// <summary>
        /// What the new issue is attached to, together with _linkedToId; both come from the
        /// navigation parameters and are passed on to the next page unchanged.
        /// </summary>
        private LinkedToType _linkedToType;
        private Guid? _linkedToId;

        public IssueCreationDetailsPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IIssueRepository issueRepository,
            IIssueLinkRepository issueLinkRepository, IIssueTypeRepository issueTypeRepository, IResponsiblePersonRepository responsiblePersonRepository,
            IChecklistRepository checklistRepository, IChecklistCopyRepository checklistCopyRepository, IChecklistCopyLineRepository checklistCopyLineRepository,
            IChecklistCopyLinkRepository checklistCopyLinkRepository, IChecklistTemplateVersionRepository checklistTemplateVersionRepository,
            ILinkHelper linkHelper, IChecklistCopyCreator checklistCopyCreator, IIssueViewModelFactory issueViewModelFactory, ILogin login)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _issueRepository = issueRepository;
            _issueLinkRepository = issueLinkRepository;
            _issueTypeRepository = issueTypeRepository;
            _responsiblePersonRepository = responsiblePersonRepository;
            _checklistRepository = checklistRepository;
            _checklistCopyRepository = checklistCopyRepository;
            _checklistCopyLineRepository = checklistCopyLineRepository;
            _checklistCopyLinkRepository = checklistCopyLinkRepository;
            _linkHelper = linkHelper;
            _checklistCopyCreator = checklistCopyCreator;
            _checklistTemplateVersionRepository = checklistTemplateVersionRepository;
            _issueViewModelFactory = issueViewModelFactory;
            _login = login;

            // NextCommand runs navigateToNextPage through the factory's awaited-command wrapper.
            NextCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(navigateToNextPage);
        }

        public DelegateCommand NextCommand { get; }

        public IssueViewModel IssueViewModel { get => _issueViewModel; set => SetProperty(ref _issueViewModel, value); }

        /// <summary>
        /// Fixed flags for the page's buttons: in this creation step only Next is offered and the
        /// issue type can always be changed.
        /// </summary>
        public bool IsNextButtonVisible => true;
        public bool IsPostButtonVisible => false;
        public bool IsIssueTypeEditable => true;

        public void Initialize(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without a SystemId parameter nothing is read and IssueViewModel stays unset.
                if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                {
                    return;
                }

                _projectId = parameters.GetValue<Guid?>(NavigationParameterName.Project);
                _linkedToType = parameters.GetValue<LinkedToType>(NavigationParameterName.LinkedToType);
                // The SystemId parameter is the id of the item the issue is linked to, not the
                // issue's own id.
                _linkedToId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);
                IssueViewModel = _issueViewModelFactory.GetIssueViewModel(getIssue(), _navigationService, true);
            });
        }

        /// <summary>
        /// Applies values returned by the description editors and by the issue type and responsible
        /// person pickers; only the keys that are present are applied.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Update Detailed description
            if (parameters.TryGetValue(NavigationParameterName.DetailedDescription.ToString(),
                out string detailedDescriptionString))
            {
                IssueViewModel.Entity.DetailedDescription = detailedDescriptionString;
            }

            // Update Solution
            if (parameters.TryGetValue(NavigationParameterName.Solution.ToString(), out string solutionString))
            {
                IssueViewModel.Entity.Solution = solutionString;
            }

            // Update Issue Type
            if (parameters.TryGetValue(ItemPickedMessage.IssueType.ToString(), out int? issueTypeIdx))
            {
                // A returned index that matches no stored issue type clears both the code and the
                // shown description, so no stale type remains.
                if (_issueTypeRepository.TryGetByIdx(issueTypeIdx, out var issueType))
                {
                    IssueViewModel.Entity.IssueType = issueType?.Code;
                    IssueViewModel.IssueTypeDescription = issueType?.Description;
                }
                else
                {
                    IssueViewModel.Entity.IssueType = string.Empty;
                    IssueViewModel.IssueTypeDescription = string.Empty;
                }
            }

            // Update Responsible Person
            if (parameters.TryGetValue(ItemPickedMessage.ResponsiblePerson.ToString(), out int? responsiblePersonIdx))
            {
                if (_responsiblePersonRepository.TryGetByIdx(responsiblePersonIdx, out var responsiblePerson))
                {
                    IssueViewModel.Entity.ResponsiblePerson = responsiblePerson?.No;
                    // Builds the shown name as the person's name plus ", " plus the subcontractor
                    // name. For example, name "A" and subcontractor "B" give "A, B", while an
                    // empty subcontractor gives just "A".
                    IssueViewModel.ResponsiblePersonName = responsiblePerson?.Name + 
                        (string.IsNullOrEmpty(responsiblePerson?.SubcontractorName) ? "" : ", ") + responsiblePerson?.SubcontractorName;
                }
                else
                {
                    IssueViewModel.Entity.ResponsiblePerson = string.Empty;
                    IssueViewModel.ResponsiblePersonName = string.Empty;
                }
            }

            // Refreshes the view model's derived texts after the entity fields above have been
            // changed.
            IssueViewModel.UpdateTexts();
        }

        /// <summary>
        /// Defaults for a new issue: status Ongoing, deadline today, and the logged-in resource as
        /// both the responsible person and the creator.
        /// </summary>
        private Issue getIssue()
        {
            var issue = new Issue
            {
                ProjectId = _projectId,
                Status = IssueStatusType.Ongoing,
                SolutionDeadline = DateTime.Today,
                IssueType = getChecklistTemplateVersionOrDefault()?.IssueType,
                ResponsiblePerson = _login.ResourceNo,
                CreatedOn = DateTime.Now,
                CreatedBy = _login.ResourceNo,
                CreatedByName = _login.FullName
            };
            
            return issue;
        }

        /// <summary>
        /// Only an issue linked to a checklist copy line takes a default type: line, then its
        /// checklist copy, then the template version found by template code and version number. For
        /// every other link type the result is null and the issue type stays unset.
        /// </summary>
        private ChecklistTemplateVersion getChecklistTemplateVersionOrDefault()
        {
            if (_linkedToType != LinkedToType.ChecklistCopyLine)
            {
                return null;
            }
            
            var checklistCopyLine = _checklistCopyLineRepository.GetById(_linkedToId);
            var checklistCopy = _checklistCopyRepository.GetById(checklistCopyLine.ChecklistCopyId);

            return _checklistTemplateVersionRepository.Get(checklistCopy.ChecklistTemplateCode, checklistCopy.ChecklistTemplateVersion);
        }

        /// <summary>
        /// Gives false with a null copy when the issue type is unknown or has no checklist code.
        /// Otherwise a checklist copy for the current project is created and linked to the issue,
        /// and the result is whether the creator returned one.
        /// </summary>
        private bool tryCreateChecklistCopy(Issue issue, out ChecklistCopy checklistCopy)
        {
            checklistCopy = null;

            if (!_issueTypeRepository.TryGet(issue.IssueType, out var issueType))
            {
                return false;
            }
            
            if (issueType.ChecklistCode.IsNullOrEmpty())
            {
                return false;
            }
            
            checklistCopy = _checklistCopyCreator.Create(_projectId,
                issueType.ChecklistCode,
                _checklistRepository.TryGet(issueType.ChecklistCode, out var checklist) ? checklist.Description : string.Empty,
                DateTime.Today,
                LinkedToType.Issue,
                issue.SystemId);

            return checklistCopy != null;
        }

        private async Task navigateToNextPage()
        {
            // An empty SystemId means the issue has not been stored yet. The first Next press
            // inserts it for offline creation and links it, and later presses after coming back to
            // this page only modify it. AddLink reads SystemId after Insert.
            if (IssueViewModel.Entity.SystemId.IsNullOrEmpty())
            {
                _issueRepository.Insert(IssueViewModel.Entity, Base.App.Model.Enums.InsertOptions.CreateOffline);
                _issueLinkRepository.AddLink(IssueViewModel.Entity.SystemId, _linkedToType, _linkedToId);
            }
            else
            {
                _issueRepository.Modify(IssueViewModel.Entity, false);
            }

            // Checklist copies already linked to this issue are deleted before a new one is
            // created below, so pressing Next again after coming back replaces the copy rather
            // than adding another.
            _checklistCopyLinkRepository.DeleteLinkedChecklistCopies(LinkedToType.Issue, IssueViewModel.Entity.SystemId);
            
            var navigationParameters = new NavigationParameters()
                .Add(NavigationParameterName.Project, _projectId)
                .Add(NavigationParameterName.LinkedToType, _linkedToType)
                .Add(NavigationParameterNameBase.SystemId, _linkedToId)
                .Add(NavigationParameterName.Issue, IssueViewModel.Entity.SystemId)
                .Add(NavigationParameterName.ChecklistCopy, tryCreateChecklistCopy(IssueViewModel.Entity, out var checklistCopy) ? checklistCopy.SystemId : Guid.Empty);

            // The target page is named by the enum value's string form.
            await _navigationService.NavigateAsync(getNextPage().ToString(), navigationParameters);
        }

        private UiExperience getNextPage()
        {
            // A null result, meaning no registration documents were found for the linked item,
            // leads to the photos page. Any other result leads to the drawings page.
            if (_linkHelper.GetLinkedToContainingRegistrationDocuments(new[] { new LinkedTo(_linkedToType, _linkedToId) }) == null)
            {
                return UiExperience.IssueCreationPhotosPage;
            }

            return UiExperience.IssueCreationDrawingsPage;
        }
    }
}
