/*
 * Backs an issue's pinpoint tab, which shows one document with a marked point and lets the user
 * move that point. ReloadViewModel must run first: it looks up the issue's pinpoint document
 * usage, builds the document view model and starts a download when the document has no local blob
 * yet. UpdatePinpointPositionInDatabase depends on the DocumentUsage that ReloadViewModel stored.
 * It writes the new coordinates into that usage, then asks the user on the main thread whether to
 * keep them. OK persists the usage, and Cancel restores the old point.
 */
namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Base.App.ViewModel.Other;
    using Veldatix.Base.Shared.Model.Enums;
    using Veldatix.Torvalix.App.Interface.Repositories;
    using Veldatix.Torvalix.App.Model.Models;
    using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
    using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
    using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
    using Veldatix.Torvalix.Shared.Model.Enums;
    using Prism.Mvvm;
    using Prism.Navigation;
    using Service.Localization;
    using Xamarin.Forms;

    public class IssuePinpointTabViewModel : BindableBase, IIssuePinpointPageViewModel
    {
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IIssueRepository _issueRepository;
        private readonly ITorvalixDocumentRepository _documentRepository;
        private readonly IDocumentUsageRepository _documentUsageRepository;
        private readonly ITorvalixDocumentViewModelFactory _torvalixDocumentViewModelFactory;
        /// <summary>
        /// Project scope handed to the document view model factory, so the document view model is
        /// built for this project.
        /// </summary>
        private readonly Guid? _projectId;
        /// <summary>
        /// Identifies the issue whose pinpoint usage is loaded and whose status gates position
        /// changes.
        /// </summary>
        private readonly Guid? _issueId;
        private bool _hasPinpoint;
        private TorvalixDocumentViewModel _documentViewModel;

        public IEnumerable<Pinpoint> Pinpoints { get; } = new List<Pinpoint>();

        public IssuePinpointTabViewModel(
            IViewModelEssentials viewModelEssentials,
            INavigationService navigationService,
            IIssueRepository issueRepository,
            ITorvalixDocumentRepository documentRepository,
            IDocumentUsageRepository documentUsageRepository,
            ITorvalixDocumentViewModelFactory torvalixDocumentViewModelFactory,
            Guid? projectId,
            Guid? issueId
            )
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _issueRepository = issueRepository;
            _documentRepository = documentRepository;
            _documentUsageRepository = documentUsageRepository;
            _torvalixDocumentViewModelFactory = torvalixDocumentViewModelFactory;
            _projectId = projectId;
            _issueId = issueId;
        }

        public bool IsNextButtonVisible { get; } = false;

        public string Title => _res.Pinpoint;

        /// <summary>
        /// Is set to true only after both the pinpoint usage and its document are found. It is
        /// never set back to false here.
        /// </summary>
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

        /// <summary>
        /// Is filled by ReloadViewModel and changed in place by UpdatePinpointPositionInDatabase.
        /// It must be non-null before a position update, because that method reads and writes its
        /// coordinates directly.
        /// </summary>
        public DocumentUsage DocumentUsage { get; set; }

        /// <summary>
        /// The invalidateBitmap callback runs only on Cancel, after the old coordinates are
        /// restored, so the caller can redraw the point where it was.
        /// </summary>
        public void UpdatePinpointPositionInDatabase(decimal x, decimal y, Action invalidateBitmap)
        {
            Issue issue = _issueRepository.GetById(_issueId);
            // Issues that are closed and signed keep their pinpoint. Returning here leaves
            // DocumentUsage untouched and shows no dialog.
            if (issue.Status == IssueStatusType.ClosedAndSigned)
            {
                return;
            }

            // The new point is applied before the prompt, so DocumentUsage already holds it while
            // the dialog is open. The previous values are kept so Cancel can roll back. For
            // example, moving from (0.2, 0.5) to (0.4, 0.6) and pressing Cancel puts (0.2, 0.5)
            // back.
            decimal? oldX = DocumentUsage.PointX;
            decimal? oldY = DocumentUsage.PointY;
            DocumentUsage.PointX = x;
            DocumentUsage.PointY = y;

            // The dialog is queued on the UI thread, so this method returns before the user
            // answers, and persistence or rollback happens later.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var changePinpointDialog =
                    await _essentials.PageDialogService.DisplayAlertAsync(_res.Pinpoint,
                                                                                                                                                                                                        _res.msgDoYouWantToChangeThePinpoint,
                                                                                                                                                                                                        _res.OK,
                                                                                                                                                                                                        _res.Cancel);
                if (changePinpointDialog)
                {
                    // Only the OK answer writes the usage to the repository. Until then, the
                    // change exists only in memory.
                    _documentUsageRepository.Modify(DocumentUsage);
                }
                else
                {
                    DocumentUsage.PointX = oldX;
                    DocumentUsage.PointY = oldY;
                    invalidateBitmap();
                }
            });
        }

        public void NavigateToIssue(float x, float y, float aperture)
        {
        }

        #region - private methods -

        public void ReloadViewModel(Action onAfterDownloadAction)
        {
            // Only the first usage that links to this issue with Pinpoint usage is taken. If there
            // is none, the method returns with HasPinpoint and DocumentViewModel unchanged.
            DocumentUsage = _documentUsageRepository.FindSet(x =>
                                                             x.LinkedToType == LinkedToType.Issue
                                                             && x.LinkedToId == _issueId
                                                             && x.Usage == DocumentUsageType.Pinpoint)
                                                    .FirstOrDefault();
            if (DocumentUsage == null)
            {
                return;
            }

            // A usage whose document cannot be found is treated like having no pinpoint, and no
            // view model is built.
            bool hasDocument = _documentRepository.TryGetById(DocumentUsage.DocumentId, out Veldatix.Base.App.Model.Models.Document document);
            if (!hasDocument)
            {
                return;
            }

            HasPinpoint = true;
            DocumentViewModel = _torvalixDocumentViewModelFactory.GetDocumentViewModel(document,
                                                                                                                                         _navigationService,
                                                                                                                                         _projectId,
                                                                                                                                         false);

            // A non-null BlobIdx means the document content is already available, so no download
            // is started and onAfterDownloadAction is not called.
            if (DocumentViewModel?.Entity.BlobIdx != null)
            {
                return;
            }

            Download(onAfterDownloadAction);
        }

        /// <summary>
        /// The download is awaited on the UI thread, and the callback runs only after it completes.
        /// The callback may be null.
        /// </summary>
        private void Download(Action onAfterDownloadAction)
        {
            _essentials.DeviceService.BeginInvokeOnMainThread(async () =>
            {
                await DocumentViewModel.Download();
                onAfterDownloadAction?.Invoke();
            });
        }

        #endregion
    }
}
