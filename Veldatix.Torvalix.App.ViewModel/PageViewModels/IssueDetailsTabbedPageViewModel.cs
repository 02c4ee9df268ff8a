/*
 * Hosts the tabs of one issue's detail screen. Initialize reads the project id, the issue id and
 * an editable flag from the navigation parameters, then loads the issue. It asks five factories
 * for the details, photos, pinpoint, checklist copies and comments tab view models. When a title
 * is passed, it is pushed onto the breadcrumb trail. OnNavigatedFrom saves the details tab's issue
 * after copying in the stored number, and pops the breadcrumb only on back navigation.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Prism.Mvvm;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class IssueDetailsTabbedPageViewModel : BindableBase, IInitialize, INavigatedAware
    {
        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IIssueRepository _issueRepository;
        private readonly IIssueDetailsTabViewModelFactory _issueDetailsTabViewModelFactory;
        private readonly IIssuePhotosTabViewModelFactory _issuePhotosTabViewModelFactory;
        private readonly IIssuePinpointTabViewModelFactory _issuePinpointTabViewModelFactory;
        private readonly IChecklistCopiesTabViewModelFactory _checklistCopiesTabViewModelFactory;
        private readonly IIssueCommentsTabViewModelFactory _issueCommentsTabViewModelFactory;
        private readonly IBreadcrumbService _breadcrumbService;

        private string _title;
        private IssueDetailsTabViewModel _issueDetailsTabViewModel;
        private IssuePhotosTabViewModel _issuePhotosTabViewModel;
        private IssuePinpointTabViewModel _issuePinpointTabViewModel;
        private ChecklistCopiesTabViewModel _checklistCopiesTabViewModel;
        private IssueCommentsTabViewModel _issueCommentsTabViewModel;
        /// <summary>
        /// The id returned by PushAndGetPath in setTitle, used by OnNavigatedFrom to remove this
        /// page's breadcrumb entry. It is only set when a Title parameter arrived.
        /// </summary>
        private Guid _breadcrumbId;

        public IssueDetailsTabbedPageViewModel(IViewModelEssentials viewModelEssentials,
            INavigationService navigationService,
            IIssueRepository issueRepository, IIssueDetailsTabViewModelFactory issueDetailsTabViewModelFactory,
            IIssuePhotosTabViewModelFactory issuePhotosTabViewModelFactory,
            IIssuePinpointTabViewModelFactory issuePinpointTabViewModelFactory, IChecklistCopiesTabViewModelFactory checklistCopiesTabViewModelFactory,
            IIssueCommentsTabViewModelFactory issueCommentsTabViewModelFactory, IBreadcrumbService breadcrumbService)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _issueRepository = issueRepository;
            _issueDetailsTabViewModelFactory = issueDetailsTabViewModelFactory;
            _issuePhotosTabViewModelFactory = issuePhotosTabViewModelFactory;
            _issuePinpointTabViewModelFactory = issuePinpointTabViewModelFactory;
            _checklistCopiesTabViewModelFactory = checklistCopiesTabViewModelFactory;
            _issueCommentsTabViewModelFactory = issueCommentsTabViewModelFactory;
            _breadcrumbService = breadcrumbService;
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public IssueDetailsTabViewModel IssueDetailsTabViewModel
        {
            get => _issueDetailsTabViewModel;
            set => SetProperty(ref _issueDetailsTabViewModel, value);
        }

        public IssuePhotosTabViewModel IssuePhotosTabViewModel
        {
            get => _issuePhotosTabViewModel;
            set => SetProperty(ref _issuePhotosTabViewModel, value);
        }

        public IssuePinpointTabViewModel IssuePinpointTabViewModel
        {
            get => _issuePinpointTabViewModel;
            set => SetProperty(ref _issuePinpointTabViewModel, value);
        }

        public ChecklistCopiesTabViewModel ChecklistCopiesTabViewModel
        {
            get => _checklistCopiesTabViewModel;
            set => SetProperty(ref _checklistCopiesTabViewModel, value);
        }

        public IssueCommentsTabViewModel IssueCommentsTabViewModel
        {
            get => _issueCommentsTabViewModel;
            set => SetProperty(ref _issueCommentsTabViewModel, value);
        }

        public void Initialize(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // The id check comes first, so no breadcrumb is pushed and every tab property
                // stays null when there is no issue to show.
                if (!parameters.ContainsKey(Base.App.Service.Other.NavigationParameterNameBase.SystemId)) return;
                if (parameters.ContainsKey(Base.App.Service.Other.NavigationParameterNameBase
                        .Title))
                    setTitle(parameters.GetValue<string>(Base.App.Service.Other.NavigationParameterNameBase.Title));

                var projectId = parameters.GetValue<Guid?>(App.Service.Other.NavigationParameterName.Project);
                var issueId = parameters.GetValue<Guid?>(Base.App.Service.Other.NavigationParameterNameBase.SystemId);
                // isEditable goes unchanged to the details and photos tabs; the pinpoint tab gets
                // no editable flag at all.
                var isEditable = parameters.GetIsEditable();
                // The loaded issue is used only for its No. Checklist copies and comments become
                // editable only when No is non-empty and isEditable is true: an empty No with
                // isEditable true gives false.
                var issue = _issueRepository.GetById(issueId);

                IssueDetailsTabViewModel = _issueDetailsTabViewModelFactory.GetIssueDetailsTabViewModel(
                    _navigationService,
                    projectId, issueId, isEditable);

                IssuePhotosTabViewModel = _issuePhotosTabViewModelFactory.GetIssuePhotosTabViewModel(
                    _navigationService,
                    projectId, issueId, isEditable);

                IssuePinpointTabViewModel = _issuePinpointTabViewModelFactory.GetIssuePinpointTabViewModel(
                    _navigationService,
                    projectId, issueId);

                // The checklist copies are tied to this issue through LinkedToType.Issue and
                // issueId, and follow the same No-and-editable rule as the comments tab.
                ChecklistCopiesTabViewModel = _checklistCopiesTabViewModelFactory.GetChecklistCopiesTabViewModel(
                    _navigationService, 
                    projectId,
                    LinkedToType.Issue,
                    issueId,
                    null, 
                    null, 
                    !issue.No.IsNullOrEmpty() && isEditable);

                IssueCommentsTabViewModel = _issueCommentsTabViewModelFactory.GetCommentsTabViewModel(issueId, !issue.No.IsNullOrEmpty() && isEditable);
            });
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Reloads the issue from the repository and copies its No onto the details tab's
            // entity before Save(true). The entity then carries the number currently stored, not
            // the one it has held since Initialize.
            var issue = _issueRepository.GetById(IssueDetailsTabViewModel.IssueViewModel.Entity.SystemId);

            IssueDetailsTabViewModel.IssueViewModel.Entity.No = issue.No;
            IssueDetailsTabViewModel.IssueViewModel.Save(true);

            // Only a Back navigation removes this page's breadcrumb; navigating forward to another
            // page keeps it on the trail.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                _breadcrumbService.Remove(_breadcrumbId);
            }
        }

        public void OnNavigatedTo(INavigationParameters parameters) { }

        private void setTitle(string title)
        {
            // PushAndGetPath receives this type's name and the passed title, and returns a tuple.
            // Its title part, not the raw parameter, becomes Title, and its breadcrumbId is kept
            // for removal on back navigation.
            var breadcrumbTuple = _breadcrumbService.PushAndGetPath(GetType().Name, title);
            _breadcrumbId = breadcrumbTuple.breadcrumbId;
            Title = breadcrumbTuple.title;
        }
    }
}
