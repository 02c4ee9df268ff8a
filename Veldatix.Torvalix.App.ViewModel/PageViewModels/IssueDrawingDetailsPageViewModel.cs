/*
 * Shows an issue drawing document with pinpoints for the issues placed on it, and opens the issue
 * nearest a tap. Initialize stores the project and document ids, and each OnNavigatedTo rebuilds
 * the state through ReloadViewModel: it loads the document, collects the document's issue drawing
 * usages paired with their issues, narrows them with the filters in the user settings, builds the
 * document view model and downloads the file when it has no BlobIdx. A callback passed to
 * ReloadViewModel runs once the document is ready and is kept for later reloads. NavigateToIssue
 * reads the Pinpoints built by the last reload.
 */
namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    using Base.App.Interface.Repositories;
    using Base.App.ViewModel.Other;
    using EntityViewModels;
    using Interface.Repositories;
    using Interfaces.ViewModelFactories;
    using Model.Models;
    using Prism.Mvvm;
    using Prism.Navigation;
    using Service.Other;
    using Shared.Model.Enums;
    using Base.Shared.Model.Enums;
    using Base.Shared.Model.Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IDocumentUsageRepository = Veldatix.Torvalix.App.Interface.Repositories.IDocumentUsageRepository;

    public class IssueDrawingDetailsPageViewModel : BindableBase, IIssuePinpointPageViewModel, IInitialize, INavigatedAware
    {
        private readonly IViewModelEssentials               _essentials;
        private readonly INavigationService                 _navigationService;
        private readonly ITorvalixDocumentRepository             _documentRepository;
        private readonly IDocumentUsageRepository           _documentUsageRepository;
        private readonly IIssueRepository                 _issueRepository;
        private readonly IUserSettingsRepository            _userSettingsRepository;
        private readonly ITorvalixDocumentViewModelFactory       _torvalixDocumentViewModelFactory;
        private readonly IIssueViewModelFactory             _issueViewModelFactory;
        private          Guid?                              _projectId;
        private          Guid?                              _documentId;
        private          string                             _title;
        private          bool                               _hasPinpoint;
        private          TorvalixDocumentViewModel               _documentViewModel;
        /// <summary>
        /// Last non-null callback given to ReloadViewModel; OnNavigatedTo reuses it, and it stays
        /// null until a caller supplies one.
        /// </summary>
        private          Action                             _previousOnAfterDownloadAction;

        /// <summary>
        /// Starts empty, so NavigateToIssue finds nothing until the first reload that locates the
        /// document.
        /// </summary>
        public IEnumerable<Pinpoint> Pinpoints { get; set; } = new List<Pinpoint>();

        public IssueDrawingDetailsPageViewModel(IViewModelEssentials               viewModelEssentials,
                                                INavigationService                 navigationService,
                                                ITorvalixDocumentRepository             documentRepository,
                                                IDocumentUsageRepository           documentUsageRepository,
                                                IIssueRepository                 issueRepository,
                                                IUserSettingsRepository            userSettingsRepository,
                                                ITorvalixDocumentViewModelFactory       torvalixDocumentViewModelFactory,
                                                IIssueViewModelFactory             issueViewModelFactory)
        {
            _essentials                  = viewModelEssentials;
            _navigationService           = navigationService;
            _documentRepository          = documentRepository;
            _documentUsageRepository     = documentUsageRepository;
            _issueRepository             = issueRepository;
            _userSettingsRepository      = userSettingsRepository;
            _torvalixDocumentViewModelFactory = torvalixDocumentViewModelFactory;
            _issueViewModelFactory       = issueViewModelFactory;
        }

        public bool                  IsNextButtonVisible => false;
        public string                Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool HasPinpoint
        {
            get => _hasPinpoint;
            private set => SetProperty(ref _hasPinpoint, value);
        }

        public TorvalixDocumentViewModel DocumentViewModel
        {
            get => _documentViewModel;
            set => SetProperty(ref _documentViewModel, value);
        }

        public DocumentUsage DocumentUsage { get; set; }

        public void Initialize(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without a Project entry neither id is read, so both keep their previous values
                // (null on the first call), even if a Document entry is present.
                if (!parameters.ContainsKey(NavigationParameterName.Project))
                {
                    return;
                }

                _projectId  = parameters.GetValue<Guid?>(NavigationParameterName.Project);
                _documentId = parameters.GetValue<Guid?>(NavigationParameterName.Document);
            });
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() => ReloadViewModel(_previousOnAfterDownloadAction));
        }

        public void ReloadViewModel(Action onAfterDownloadAction)
        {
            // A null callback does not overwrite the saved one, so a reload without a callback
            // keeps the earlier one.
            if (onAfterDownloadAction is object)
            {
                _previousOnAfterDownloadAction = onAfterDownloadAction;
            }

            // An unknown document returns early and leaves every property from the previous reload
            // in place.
            if (!_documentRepository.TryGetById(_documentId, out var document))
            {
                return;
            }

            // Only the first settings record is used; with none, a new UserSettings supplies the
            // filter values.
            var userSettings = _userSettingsRepository.FindAll().FirstOrDefault() ?? new UserSettings();

            // ToList loads each linked issue once per reload; the filters below stay deferred, so
            // they run again each time Pinpoints is enumerated.
            Pinpoints = _documentUsageRepository.FindSet(x => x.DocumentId == _documentId && x.Usage == DocumentUsageType.IssueDrawing &&
                                                              x.LinkedToType == LinkedToType.Issue)
                                             .Select(x => new Pinpoint()
                                             {
                                                 DocumentUsage = x,
                                                 Issue       = _issueRepository.GetById(x.LinkedToId)
                                             })
                                             .ToList();

            // Filters combine with AND: a pinpoint is kept only if its issue matches the status
            // set (when non-empty), the issue type and the responsible person (each when set). The
            // lambdas capture this reload's userSettings.
            var issueFilterStatuses = userSettings.GetIssueFilterStatuses();

            if (!issueFilterStatuses.IsNullOrEmpty())
            {
                Pinpoints = Pinpoints.Where(x => issueFilterStatuses.Contains(x.Issue.Status));
            }

            if (userSettings.IssueFilterType is object)
            {
                Pinpoints = Pinpoints.Where(x => x.Issue.IssueType == userSettings.IssueFilterType);
            }

            if (userSettings.IssueFilterResponsiblePerson is object)
            {
                Pinpoints = Pinpoints.Where(x => x.Issue.ResponsiblePerson == userSettings.IssueFilterResponsiblePerson);
            }

            Title = document.Description;
            // Set true on every reload that finds the document, whether or not any pinpoint
            // survives the filters.
            HasPinpoint = true;
            DocumentViewModel = _torvalixDocumentViewModelFactory.GetDocumentViewModel(document, _navigationService, _projectId, false, null);

            // Without a BlobIdx the callback is deferred until the download completes; with one it
            // runs synchronously here.
            if (DocumentViewModel?.Entity.BlobIdx is null)
            {
                download(onAfterDownloadAction);
            }
            else
            {
                onAfterDownloadAction?.Invoke();
            }
        }

        public void UpdatePinpointPositionInDatabase(decimal x, decimal y, Action invalidateBitmap)
        {
        }

        /// <summary>
        /// Picks the pinpoint closest to the tap within aperture: a tap at (0,0) with aperture 10
        /// and pinpoints at (3,4) and (6,8) gives distances 5 and 10, both in range, and the one at
        /// 5 wins. On an exact tie the earlier pinpoint is kept because the comparison is strict.
        /// Pinpoints whose usage lacks PointX or PointY are skipped; if none qualifies, nothing
        /// happens.
        /// </summary>
        public void NavigateToIssue(float x, float y, float aperture)
        {
            double? distanceFromClick = null;
            Issue   issue = null;

            foreach (var pinpoint in Pinpoints)
            {
                if (pinpoint.DocumentUsage.PointX is null || pinpoint.DocumentUsage.PointY is null)
                {
                    continue;
                }

                var pinpointDistance = distance(pinpoint.X, pinpoint.Y, x, y);

                if (pinpointDistance <= aperture && (distanceFromClick is null || pinpointDistance < distanceFromClick))
                {
                    distanceFromClick = pinpointDistance;
                    issue           = pinpoint.Issue;
                }
            }

            if (issue is null)
            {
                return;
            }

            // The issue opens editable unless it is already finished.
            var issueViewModel = _issueViewModelFactory.GetIssueViewModel(issue, _navigationService, issue.Status != IssueStatusType.Finished);

            issueViewModel.NavigateToDetailsCommand.Execute();
        }

        /// <summary>
        /// Started through BeginInvokeOnMainThread, so ReloadViewModel returns before the download
        /// ends; the callback runs only after Download completes, and is skipped if Download
        /// throws.
        /// </summary>
        private void download(Action onAfterDownloadAction)
        {
            _essentials.DeviceService.BeginInvokeOnMainThread(async () =>
            {
                await DocumentViewModel.Download();
                onAfterDownloadAction?.Invoke();
            });
        }

        /// <summary>
        /// Straight-line distance between two points, computed from squared differences in x and y.
        /// </summary>
        private static double distance(float x1, float y1, float x2, float y2)
        {
            double a = Math.Pow(x1 - x2, 2);
            double b = Math.Pow(y1 - y2, 2);

            return Math.Sqrt(a + b);
        }
    }
}
