/*
 * Shows the lines of one checklist copy as a list of row view models, and lets the user either
 * finish the checklist or post the project and go back. Initialize reads the navigation
 * parameters, loads the copy and chooses Send or Finish mode. It then builds rows from the
 * repository and, on a tablet, opens the details of a focus row. _checklistCopyLines caches every
 * line of the copy, hidden ones included. Event handlers subscribed when the page appears look
 * lines up in that cache to add, remove or rebuild single rows. Dispose removes those
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.FeatureToggles;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Services;
using Prism.Commands;
using Prism.Navigation;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.Interface.Messages;
using Prism.Events;
using Veldatix.Base.App.Interface.Messages;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ChecklistCopyLinesPageViewModel : ComparableOverviewViewModelBase<ChecklistCopyLineViewModel>, IInitialize, INavigatedAware, IPageAppearanceAware, IDisposable
    {
        public DelegateCommand NavigateToSignatureCommand { get; }
        public DelegateCommand PostCommand { get; }
        public RangeObservableCollection<ChecklistCopyLineViewModel> ChecklistCopyLineViewModels { get; }

        private readonly EmbeddedResources _res;
        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IChecklistCopyRepository _checklistCopyRepository;
        private readonly IChecklistCopyLineRepository _checklistCopyLineRepository;
        private readonly IChecklistDependencyMgt _checklistDependencyMgt;
        private readonly Lazy<IAppMainReplicator> _appMainReplicator;
        private readonly IChecklistCopyLineViewModelFactory _checklistCopyLineViewModelFactory;
        private readonly IBreadcrumbService _breadcrumbService;
        private readonly Lazy<IChecklistCopyFinisher> _checklistCopyFinisher;
        private readonly IEventSubscriber _eventSubscriber;

        public event EventHandler PageNavigatedTablet;

        private string _title;
        public string Title
        {
            get { return _title; }
            private set { SetProperty(ref _title, value); }
        }

        private string _postCaption;
        public string PostCaption
        {
            get { return _postCaption; }
            private set { SetProperty(ref _postCaption, value); }
        }

        private string _postIcon;
        public string PostIcon
        {
            get { return _postIcon; }
            private set { SetProperty(ref _postIcon, value); }
        }

        /// <summary>
        /// Read once in the constructor, so a feature change later does not update this flag,
        /// though the signature command re-checks the controller itself.
        /// </summary>
        public bool IsChecklistSignatureAvailable { get; }

        private Guid? _projectId;
        private ChecklistCopy _checklistCopy;
        /// <summary>
        /// Stays at -1 unless a NavigateBackCount parameter arrives; post only takes the
        /// send-and-go-back path when the value is above zero.
        /// </summary>
        private int _navigateBackCount;
        /// <summary>
        /// Set by setTitle when a title parameter is present and removed from the breadcrumb trail
        /// when the page is left by back navigation.
        /// </summary>
        private Guid _breadcrumbId;
        /// <summary>
        /// All lines of the copy ordered by LineNo, hidden ones included, so visibility events can
        /// find a line that currently has no row; it is only refreshed by reloadViewModels.
        /// </summary>
        private IList<ChecklistCopyLine> _checklistCopyLines;

        public ChecklistCopyLinesPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IChecklistCopyRepository checklistCopyRepository, IChecklistCopyLineRepository checklistCopyLineRepository, IChecklistDependencyMgt checklistDependencyMgt, Lazy<IAppMainReplicator> appMainReplicator, IChecklistCopyLineViewModelFactory checklistCopyLineViewModelFactory, IBreadcrumbService breadcrumbService, Lazy<IChecklistCopyFinisher> checklistCopyFinisher, IEventSubscriber eventSubscriber, IAppFeatureController appFeatureController)
        {
            _res = EmbeddedResources.Instance;
            _navigateBackCount = -1;
            ChecklistCopyLineViewModels = new RangeObservableCollection<ChecklistCopyLineViewModel>();
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _checklistCopyRepository = checklistCopyRepository;
            _checklistCopyLineRepository = checklistCopyLineRepository;
            _checklistDependencyMgt = checklistDependencyMgt;
            _appMainReplicator = appMainReplicator;
            _checklistCopyLineViewModelFactory = checklistCopyLineViewModelFactory;
            _breadcrumbService = breadcrumbService;
            _checklistCopyFinisher = checklistCopyFinisher;
            _eventSubscriber = eventSubscriber;

            IsChecklistSignatureAvailable = appFeatureController.IsSignatureChecklistAvailable();
            // The can-execute delegate asks the feature controller each time, unlike
            // IsChecklistSignatureAvailable, which is fixed at construction.
            NavigateToSignatureCommand = viewModelEssentials.CommandFactory.CreateCommand(navigateToSignature, appFeatureController.IsSignatureChecklistAvailable);
            PostCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(post);
        }

        public void Initialize(INavigationParameters parameters)
        {
            // The body runs as an async lambda inside TryCatchMethod, so an exception while
            // loading is handled there rather than thrown to the navigation caller.
            _essentials.LoggedMethodRunner.TryCatchMethod(async () =>
            {
                // Without a SystemId nothing is loaded and _checklistCopy stays null, leaving the
                // list empty.
                if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                    return;

                if (parameters.ContainsKey(NavigationParameterNameBase.Title))
                    setTitle(parameters.GetValue<string>(NavigationParameterNameBase.Title));

                _projectId = parameters.GetValue<Guid?>(NavigationParameterName.Project);
                var systemId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);
                IsEditable = parameters.GetIsEditable();

                _checklistCopy = _checklistCopyRepository.GetById(systemId);
                // The presence of the back count decides the mode: Send with send.png when it is
                // given, otherwise Finish with finished.png.
                if (parameters.ContainsKey(NavigationParameterName.NavigateBackCount))
                {
                    _navigateBackCount = parameters.GetValue<int>(NavigationParameterName.NavigateBackCount);
                    PostCaption = _res.Send;
                    PostIcon = "send.png";
                }
                else
                {
                    PostCaption = _res.Finish;
                    PostIcon = "finished.png";
                }
                // Rows must exist before navigateToDetails, which picks its target from the
                // collection and does nothing when it is empty.
                reloadViewModels();
                navigateToDetails();
            });
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Only a backward exit pops the breadcrumb; navigating forward to a detail or
            // signature page keeps it in the path.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
                _breadcrumbService.Remove(_breadcrumbId);
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Coming back re-reads all lines from the repository, so rows reflect whatever was
            // stored while another page was on top.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
                reloadViewModels();
        }

        public void OnPageAppearing()
        {
            subscribeToEvents();
        }

        public void OnPageDisappearing()
        {
        }

        public void Dispose()
        {
            unsubscribeFromEvents();
        }

        /// <summary>
        /// Prefers the second row: with three rows it returns index 1, and with a single row it
        /// returns index 0. First throws on an empty list, so callers must check for rows first, as
        /// navigateToDetails does.
        /// </summary>
        public ChecklistCopyLineViewModel GetViewModelToFocus()
        {
            if (ChecklistCopyLineViewModels.Count <= 1)
                return ChecklistCopyLineViewModels.First();
            return ChecklistCopyLineViewModels[1];
        }

        private void setTitle(string title)
        {
            // PushAndGetPath returns the new breadcrumb id together with the full path text, and
            // that path becomes the page title.
            var (breadcrumbId, path) = _breadcrumbService.PushAndGetPath(GetType().Name, title);
            _breadcrumbId = breadcrumbId;
            Title = path;
        }

        private ChecklistCopyLineViewModel getViewModel(ChecklistCopyLine checklistCopyLine)
        {
            // The row receives the current IsEditable value, so rows built before and after a
            // change of that flag differ.
            return _checklistCopyLineViewModelFactory.GetLightweightChecklistCopyLineViewModel(checklistCopyLine, _navigationService, _checklistDependencyMgt, _projectId, IsEditable);
        }

        private void reloadViewModels()
        {
            // The dependency manager is given every line, visible or not, before any row is
            // created.
            _checklistCopyLines = _checklistCopyLineRepository.FindSet(x => x.ChecklistCopyId == _checklistCopy.SystemId).OrderBy(x => x.LineNo).ToList();
            _checklistDependencyMgt.Init(_checklistCopyLines);
            var viewModels = new List<ChecklistCopyLineViewModel>();
            foreach (var line in _checklistCopyLines.Where(x => x.IsVisible))
            {
                viewModels.Add(getViewModel(line));
            }
            // Replaces the whole collection at once instead of adding rows one by one.
            ChecklistCopyLineViewModels.ResetCollection(viewModels);
        }

        private void removeViewModel(Guid? id)
        {
            var viewModel = ChecklistCopyLineViewModels.FirstOrDefault(x => x.Entity.SystemId == id);
            if (viewModel != null)
                ChecklistCopyLineViewModels.Remove(viewModel);
        }

        private void updateViewModel(Guid? id)
        {
            // Ignores null or empty ids; otherwise the old row is dropped and a new one is built
            // from the cached line, not re-read from the repository.
            if (id.IsNullOrEmpty())
                return;

            removeViewModel(id);

            var checklistCopyLine = _checklistCopyLines.FirstOrDefault(x => x.SystemId == id);
            if (checklistCopyLine != null)
                addViewModelAtRightPosition(getViewModel(checklistCopyLine));
        }

        private void addViewModelAtRightPosition(ChecklistCopyLineViewModel viewModelToInsert)
        {
            // The position comes from the base class comparison against the rows already shown, so
            // a single insert keeps the list ordered without a full reload.
            var index = GetInsertIndex(viewModelToInsert, ChecklistCopyLineViewModels);
            ChecklistCopyLineViewModels.Insert(index, viewModelToInsert);
        }

        private async Task post()
        {
            // Send mode posts the project and pops one page more than the count, so a count of 2
            // goes back three pages; it skips the editable check and the confirmation.
            if (_navigateBackCount > 0)
            {
                _appMainReplicator.Value.PostProject(_projectId);
                await _navigationService.NavigateBack(_navigateBackCount + 1);
                return;
            }

            if (!IsEditable)
                return;

            // Finishing requires an editable checklist and a Yes answer in the dialog.
            if (!await _essentials.PageDialogService.DisplayAlertAsync(_res.Checklist, _res.msgDoYouWantToFinishTheChecklist, _res.Yes, _res.No))
                return;

            // The copy is re-read so the finisher works on the stored state rather than the
            // instance loaded at Initialize.
            _checklistCopy = _checklistCopyRepository.GetById(_checklistCopy.SystemId);
            if (!await _checklistCopyFinisher.Value.Finish(_checklistCopy))
                return;

            // Takes the No that the repository holds after finishing and copies it onto the local
            // instance before saving it.
            _checklistCopy.No = _checklistCopyRepository.GetById(_checklistCopy.SystemId).No;
            _checklistCopyRepository.Modify(_checklistCopy, true);
            // Reloading after clearing IsEditable rebuilds every row as read-only, because
            // getViewModel passes the flag to each row.
            IsEditable = false;

            reloadViewModels();
            navigateToDetails();

            _appMainReplicator.Value.PostProject(_projectId);
            _essentials.NotificationService.ShowToastMessage(_res.msgChecklistHasBeenFinished);
        }

        private void subscribeToEvents()
        {
            _eventSubscriber.SubscribeToEvent<TabletChecklistCopyLineUpdated, Guid?>(updateViewModel);
            // A hidden line loses its row; a visible line gains a row at its sorted place unless
            // one is already shown. Ids missing from the cached list are ignored.
            _eventSubscriber.SubscribeToEvent<ChecklistCopyLineVisibilityChanged, Guid?>(id =>
            {
                var line = _checklistCopyLines.FirstOrDefault(x => x.SystemId == id);
                if (line == null)
                    return;
                if (!line.IsVisible)
                {
                    removeViewModel(id);
                    return;
                }
                if (ChecklistCopyLineViewModels.Any(x => x.Entity.SystemId == id))
                    return;

                addViewModelAtRightPosition(getViewModel(line));
            });
        }

        /// <summary>
        /// Runs from Dispose, not from OnPageDisappearing, so the handlers stay active while the
        /// page is hidden behind another one.
        /// </summary>
        private void unsubscribeFromEvents()
        {
            _eventSubscriber.UnsubscribeFromEvent<TabletChecklistCopyLineUpdated, Guid?>();
            _eventSubscriber.UnsubscribeFromEvent<ChecklistCopyLineVisibilityChanged, Guid?>();
        }

        private void navigateToDetails()
        {
            // Only tablets open details next to the list, and only when there is a row to focus.
            if (!AppDevice.IsTablet() || !ChecklistCopyLineViewModels.Any())
                return;

            GetViewModelToFocus().NavigateToDetailsCommand.Execute();
            // Raised after the details command so listeners see the tablet detail view already
            // requested.
            PageNavigatedTablet?.Invoke(this, EventArgs.Empty);
        }

        private void navigateToSignature()
        {
            // Reload the checklist copy before navigating
            _checklistCopy = _checklistCopyRepository.GetById(_checklistCopy.SystemId);

            // Signer and email are passed so the signature page can show the stored values.
            var parameters = new NavigationParameters()
                .Add(NavigationParameterNameBase.SystemId, _checklistCopy.SystemId)
                .Add(NavigationParameterName.Signer, _checklistCopy.Signer)
                .Add(NavigationParameterName.EmailSigner, _checklistCopy.EmailSigner)
                .Add(NavigationParameterNameBase.IsEditable, IsEditable);

            // On a tablet the request goes out as a TabletGoForwardRequested event carrying the
            // page name; on a phone the page is pushed directly, and that navigation is not
            // awaited.
            if (AppDevice.IsTablet())
            {
                var navigationInfo = new NavigationInfo
                {
                    UiExperience = UiExperience.ChecklistCopySignaturePage.ToString(),
                    Parameters = parameters
                };

                _essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(navigationInfo);
            }
            else
            {
                _navigationService.NavigateAsync(UiExperience.ChecklistCopySignaturePage.ToString(), parameters);
            }
        }
    }
}
