/*
 * Sets up the tabbed issues page from its navigation parameters. Initialize reads the project, the
 * kind and id of the item the issues are linked to, and an editable flag. It then builds a title
 * and creates the list tab and the drawings tab through their factories. Without a SystemId
 * parameter, nothing is built and the tabs and title stay unset.
 */
namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    using System;
    using Base.App.Service.Other;
    using Base.App.ViewModel.Other;
    using Veldatix.Base.Shared.Model.Enums;
    using Veldatix.Torvalix.App.Interface.Services;
    using Veldatix.Torvalix.App.Service.Other;
    using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
    using Prism.Navigation;
    using Service.Localization;

    public class IssuesTabbedPageViewModel : NavigatedAwarePageViewModel, IInitialize
    {
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IIssuesTabViewModelFactory _issuesTabViewModelFactory;
        private readonly IIssueDrawingsTabViewModelFactory _issueDrawingsTabViewModelFactory;
        private readonly IBreadcrumbService _breadcrumbService;
        private IssuesTabViewModel _issuesTabViewModel;
        private IssueDrawingsTabViewModel _issueDrawingsTabViewModel;
        private string _title;

        public IssuesTabbedPageViewModel(
            IViewModelEssentials viewModelEssentials,
            INavigationService navigationService,
            IIssuesTabViewModelFactory issuesTabViewModelFactory,
            IIssueDrawingsTabViewModelFactory issueDrawingsTabViewModelFactory,
            IBreadcrumbService breadcrumbService)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _issuesTabViewModelFactory = issuesTabViewModelFactory;
            _issueDrawingsTabViewModelFactory = issueDrawingsTabViewModelFactory;
            _breadcrumbService = breadcrumbService;
        }

        /// <summary>
        /// Set once in Initialize. SetProperty raises change notification so a bound tab picks up
        /// the new instance.
        /// </summary>
        public IssuesTabViewModel IssuesTabViewModel
        {
            get => _issuesTabViewModel;
            set => SetProperty(ref _issuesTabViewModel, value);
        }

        public IssueDrawingsTabViewModel IssueDrawingsTabViewModel
        {
            get => _issueDrawingsTabViewModel;
            set => SetProperty(ref _issueDrawingsTabViewModel, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        #region - public methods -

        /// <summary>
        /// The whole body runs inside TryCatchMethod from the logged method runner. Any exception
        /// thrown while reading parameters or building tabs goes through that runner instead of
        /// reaching the navigation caller.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // SystemId is the linked item's id. Without it, there is nothing to list issues
                // for, so the page keeps its default empty state.
                if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                {
                    return;
                }

                Guid? projectId = parameters.GetValue<Guid?>(NavigationParameterName.Project);
                LinkedToType linkedToType = parameters.GetValue<LinkedToType>(NavigationParameterName.LinkedToType);
                Guid? linkedToId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);
                bool isEditable = parameters.GetIsEditable();

                // Issues linked to a report get the plain Issues text as their title. Any other
                // link type puts the breadcrumb path in front. For example, a path P gives P
                // followed by " - " and the Issues text.
                Title = linkedToType == LinkedToType.Report
                                      ? EmbeddedResources.Instance.Issues
                                      : _breadcrumbService.GetPath() + " - " + EmbeddedResources.Instance.Issues;

                // The list tab receives the full context: the project, the link type and id,
                // whether editing is allowed, and the localized List caption.
                IssuesTabViewModel = _issuesTabViewModelFactory.GetIssuesTabViewModel(_navigationService,
                                                                                      projectId,
                                                                                      linkedToType,
                                                                                      linkedToId,
                                                                                      isEditable,
                                                                                      _res.List);

                // The drawings tab is scoped only by project. It does not receive the linked item
                // or the editable flag.
                IssueDrawingsTabViewModel =
                    _issueDrawingsTabViewModelFactory.GetIssueDrawingsTabViewModel(_navigationService, projectId);
            });
        }

        #endregion
    }
}
