/*
 * Backs the details tab of a single issue: the constructor loads the issue record and wraps it in
 * an IssueViewModel, OnNavigatedTo copies values handed back by text editors and pickers onto that
 * wrapper, and PostCommand finishes the issue. Finishing runs in a fixed order: confirm with the
 * user, finish every checklist copy linked to the issue, then mark the issue finished, lock it,
 * save it and post the project through the replicator. A checklist copy that fails to finish halts
 * the sequence before the issue's status changes.
 */
namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    using Prism.AppModel;
    using Base.App.Interface.Repositories;
    using Base.App.ViewModel.Other;
    using EntityViewModels;
    using Interface.Other;
    using Interface.Replicators;
    using Interface.Repositories;
    using Interfaces.ViewModelFactories;
    using Model.Models;
    using Pickers;
    using Prism.Commands;
    using Prism.Mvvm;
    using Prism.Navigation;
    using Service.Localization;
    using Service.Other;
    using Shared.Model.Enums;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class IssueDetailsTabViewModel : BindableBase, INavigatedAware
    {
        private readonly IViewModelEssentials             _essentials;
        private readonly IIssueRepository                 _issueRepository;
        private readonly IIssueTypeRepository             _issueTypeRepository;
        private readonly IResponsiblePersonRepository     _responsiblePersonRepository;
        /// <summary>
        /// Lazy wrappers: none of these four is created unless post reaches the code that reads its
        /// Value, so opening the tab without posting never resolves them.
        /// </summary>
        private readonly Lazy<IChecklistCopyLinkRepository> _checklistCopyLinkRepository;
        private readonly Lazy<IChecklistCopyRepository>     _checklistCopyRepository;
        private readonly Lazy<IChecklistCopyFinisher>       _checklistCopyFinisher;
        private readonly Lazy<IAppMainReplicator>           _appMainReplicator;
        private          IssueViewModel                    _issueViewModel;

        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        /// <summary>
        /// Project passed to the replicator once the issue is finished; it may be null and is
        /// handed on as is.
        /// </summary>
        private readonly Guid? _projectId;

        public IssueDetailsTabViewModel(IViewModelEssentials          viewModelEssentials,
                                        INavigationService            navigationService,
                                        IIssueRepository                issueRepository,
                                        IIssueTypeRepository            issueTypeRepository,
                                        IResponsiblePersonRepository    responsiblePersonRepository,
                                        Lazy<IChecklistCopyLinkRepository> checklistCopyLinkRepository,
                                        Lazy<IChecklistCopyRepository>     checklistCopyRepository,
                                        Lazy<IChecklistCopyFinisher>       checklistCopyFinisher,
                                        Lazy<IAppMainReplicator>           appMainReplicator,
                                        IIssueViewModelFactory          issueViewModelFactory,
                                        Guid?                           projectId,
                                        Guid?                           issueId,  
                                        bool                            isEditable)
        {
            _essentials                  = viewModelEssentials;
            _issueRepository             = issueRepository;
            _issueTypeRepository         = issueTypeRepository;
            _responsiblePersonRepository = responsiblePersonRepository;
            _checklistCopyLinkRepository = checklistCopyLinkRepository;
            _checklistCopyRepository     = checklistCopyRepository;
            _checklistCopyFinisher       = checklistCopyFinisher;
            _appMainReplicator           = appMainReplicator;
            _projectId                   = projectId;

            PostCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(post);

            // issueId is passed through unchecked; what GetById returns for a null or unknown id
            // is up to the repository.
            var issue = _issueRepository.GetById(issueId);

            IssueViewModel = issueViewModelFactory.GetIssueViewModel(issue, navigationService, isEditable);

            // On UWP only, the display texts are refreshed right after construction; on other
            // platforms the next refresh comes from OnNavigatedTo, which ends with UpdateTexts.
            if (viewModelEssentials.DeviceService.RuntimePlatform == RuntimePlatform.UWP)
            {
                IssueViewModel.UpdateTexts();
            }
        }

        public IssueViewModel IssueViewModel
        {
            get => _issueViewModel;
            set => SetProperty(ref _issueViewModel, value);
        }

        public DelegateCommand PostCommand { get; }

        public bool IsNextButtonVisible     => false;

        /// <summary>
        /// Computed from IsEditable, so it raises no change notification of its own; post raises it
        /// by hand after locking the issue.
        /// </summary>
        public bool IsPostButtonVisible => IssueViewModel.IsEditable;

        public bool IsIssueTypeEditable
        {
            get { return false; }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Absent keys leave the matching field untouched, so returning from an unrelated page
            // changes nothing but the refreshed texts.
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                if (parameters.TryGetValue(NavigationParameterName.DetailedDescription.ToString(), out string detailedDescription))
                {
                    IssueViewModel.Entity.DetailedDescription = detailedDescription;
                }

                if (parameters.TryGetValue(NavigationParameterName.Solution.ToString(), out string solution))
                {
                    IssueViewModel.Entity.Solution = solution;
                }

                // A picker hands back an index, not the item; the same idx variable is reused for
                // the responsible person lookup below.
                if (parameters.TryGetValue(ItemPickedMessage.IssueType.ToString(), out int? idx))
                {
                    // An index that does not resolve clears both the stored code and its shown
                    // description, rather than keeping the previous pair.
                    if (_issueTypeRepository.TryGetByIdx(idx, out var issueType))
                    {
                        // The null-conditional reads mean that if TryGetByIdx succeeds with a null
                        // item, both fields become null rather than empty.
                        IssueViewModel.Entity.IssueType        = issueType?.Code;
                        IssueViewModel.IssueTypeDescription = issueType?.Description;
                    }
                    else
                    {
                        IssueViewModel.Entity.IssueType        = string.Empty;
                        IssueViewModel.IssueTypeDescription = string.Empty;
                    }
                }

                if (parameters.TryGetValue(ItemPickedMessage.ResponsiblePerson.ToString(), out idx))
                {
                    if (_responsiblePersonRepository.TryGetByIdx(idx, out var responsiblePerson))
                    {
                        IssueViewModel.Entity.ResponsiblePerson = responsiblePerson?.No;
                        // The shown name appends the subcontractor after a comma only when one is
                        // present: name N with subcontractor S gives "N, S", and with an empty
                        // subcontractor just "N".
                        IssueViewModel.ResponsiblePersonName = responsiblePerson?.Name +
                                                                 (string.IsNullOrEmpty(responsiblePerson?.SubcontractorName)
                                                                     ? ""
                                                                     : ", ") +
                                                                 responsiblePerson?.SubcontractorName;
                    }
                    else
                    {
                        IssueViewModel.Entity.ResponsiblePerson = string.Empty;
                        IssueViewModel.ResponsiblePersonName    = string.Empty;
                    }
                }

                // Runs after every field above is applied, so derived display texts reflect all
                // values returned in this navigation.
                IssueViewModel.UpdateTexts();
            });
        }

        /// <summary>
        /// Returns early, with nothing changed, if the user declines the confirmation dialog.
        /// </summary>
        private async Task post()
        {
            var execute = await _essentials.PageDialogService.DisplayAlertAsync(_res.Issue,
                                                                                _res.msgDoYouWantToFinishTheIssue,
                                                                                _res.Yes,
                                                                                _res.No);

            if (!execute)
            {
                return;
            }
            
            // The issue is read again by SystemId and only its No is copied onto the edited
            // entity, leaving other edits held in the view model in place.
            var issue            = _issueRepository.GetById(IssueViewModel.Entity.SystemId);
            // ToList loads every linked checklist copy before any is finished, so finishing does
            // not interleave with the link query.
            var checklistCopies    = getChecklistCopies().ToList();

            IssueViewModel.Entity.No = issue.No;

            // When a copy fails, copies finished before it are already modified and saved, while
            // the issue itself stays unfinished and unsaved.
            var isFinished = await finishChecklistCopies(checklistCopies);

            if (!isFinished)
            {
                return;
            }

            // Order matters here: the status list is rebuilt for the new status before index 0 is
            // selected, and IsEditable is cleared before the change for IsPostButtonVisible is
            // raised so the button hides.
            IssueViewModel.Entity.Status = IssueStatusType.Finished;
            
            IssueViewModel.UpdateStatusList();
            IssueViewModel.StatusIndex = 0;
            IssueViewModel.IsEditable  = false;

            RaisePropertyChanged(nameof(IsPostButtonVisible));

            // Saving happens only after all state changes, then the project is pushed through the
            // replicator; the toast comes last.
            IssueViewModel.Save(true);
            _appMainReplicator.Value.PostProject(_projectId);

            _essentials.NotificationService.ShowToastMessage(_res.msgIssueHasBeenFinished);
        }

        /// <summary>
        /// Follows each link of type Issue that points at this issue's SystemId to its checklist
        /// copy; the query is lazy and runs when enumerated.
        /// </summary>
        private  IEnumerable<ChecklistCopy> getChecklistCopies() =>
            _checklistCopyLinkRepository.Value.FindSet(x => x.LinkedToType == Veldatix.Base.Shared.Model.Enums.LinkedToType.Issue && x.LinkedToId == IssueViewModel.Entity.SystemId)
                   .Select(x => _checklistCopyRepository.Value.GetById(x.ChecklistCopyId));

        /// <summary>
        /// Finishes copies one at a time in list order; each successful finish is written back with
        /// Modify before the next starts, and the first false result stops the loop and returns
        /// false. An empty list returns true, so an issue without checklists is finished directly.
        /// </summary>
        private async Task<bool> finishChecklistCopies(IEnumerable<ChecklistCopy> checklistCopies)
        {
            foreach (var checklistCopy in checklistCopies)
            {
                var checklistCopyFinishResult = await _checklistCopyFinisher.Value.Finish(checklistCopy);

                if (checklistCopyFinishResult is false)
                {
                    return false;
                }

                _checklistCopyRepository.Value.Modify(checklistCopy, true);
            }

            return true;
        }
    }
}
