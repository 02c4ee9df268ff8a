/*
 * Drives the issue-creation step where a pinpoint is placed on a document. Initialize reads six
 * required navigation values and calls ReloadViewModel. ReloadViewModel loads the document, builds
 * its view model, finds or creates the Main DocumentUsage linking that document to the issue, and
 * starts a download when the document has no BlobIdx. UpdatePinpointPositionInDatabase writes the
 * chosen point into that DocumentUsage in memory. NextCommand then inserts or modifies the usage
 * and passes the same six values on to the photos page.
 */
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Pinpoint = Veldatix.Torvalix.App.ViewModel.PageViewModels.Pinpoint;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading.Tasks;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class IssueCreationPinpointPageViewModel : BindableBase, IInitialize, IIssuePinpointPageViewModel
    {
        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly ITorvalixDocumentRepository _documentRepository;
        private readonly IDocumentUsageRepository _documentUsageRepository;
        private readonly ITorvalixDocumentViewModelFactory _torvalixDocumentViewModelFactory;
        private Guid? _projectId;
        private Base.Shared.Model.Enums.LinkedToType _linkedToType;
        private Guid? _linkedToId;
        private Guid? _issueId;
        private Guid? _checklistCopyId;
        private Guid? _documentId;
        private TorvalixDocumentViewModel _documentViewModel;
        /// <summary>
        /// Holds the last non-null callback given to ReloadViewModel. Initialize passes it back in,
        /// so a reload started from Initialize still runs a callback supplied by an earlier call;
        /// before any such call it is null and the download runs without a callback.
        /// </summary>
        private Action _previousOnAfterDownloadAction;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        public IEnumerable<Pinpoint> Pinpoints { get; } = new List<Pinpoint>();

        public IssueCreationPinpointPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService,
            ITorvalixDocumentRepository documentRepository, IDocumentUsageRepository documentUsageRepository,
            ITorvalixDocumentViewModelFactory torvalixDocumentViewModelFactory)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _documentRepository = documentRepository;
            _documentUsageRepository = documentUsageRepository;
            _torvalixDocumentViewModelFactory = torvalixDocumentViewModelFactory;

            // Keeps DocumentUsage non-null before ReloadViewModel runs; it also stays in place
            // when the document lookup fails.
            DocumentUsage = new DocumentUsage();

            NextCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(navigateToNextPage);
        }

        public DelegateCommand NextCommand { get; }

        public bool IsNextButtonVisible => true;

        public string Title => _res.Pinpoint;
        public bool HasPinpoint => true;

        public TorvalixDocumentViewModel DocumentViewModel
        {
            get => _documentViewModel;
            set => SetProperty(ref _documentViewModel , value);
        }

        public DocumentUsage DocumentUsage { get; private set; }

        public void Initialize(INavigationParameters parameters)
        {
            // _linkedToType and _linkedToId are only forwarded to the next page. The usage lookup
            // in ReloadViewModel always uses LinkedToType.Issue and _issueId instead.
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                //Necessaries
                _projectId = parameters.RequireValue<Guid?>(NavigationParameterName.Project);
                _linkedToType = parameters.RequireValue<Base.Shared.Model.Enums.LinkedToType>(NavigationParameterName
                    .LinkedToType);
                _linkedToId = parameters.RequireValue<Guid?>(NavigationParameterNameBase.SystemId);
                _issueId = parameters.RequireValue<Guid?>(NavigationParameterName.Issue);
                _checklistCopyId = parameters.RequireValue<Guid?>(NavigationParameterName.ChecklistCopy);
                _documentId = parameters.RequireValue<Guid?>(NavigationParameterName.Document);

                ReloadViewModel(_previousOnAfterDownloadAction);
            });
        }

        public void ReloadViewModel(Action onAfterDownloadAction)
        {
            // A null argument keeps the stored callback, so Initialize, which passes the stored
            // value back in, never clears it.
            if (onAfterDownloadAction != null)
            {
                _previousOnAfterDownloadAction = onAfterDownloadAction;
            }

            // When the document id is not found, nothing is rebuilt, and DocumentViewModel and
            // DocumentUsage keep their previous values.
            if (!_documentRepository.TryGetById(_documentId, out var document)) return;

            DocumentViewModel = _torvalixDocumentViewModelFactory.GetDocumentViewModel(document, _navigationService,
                _projectId);

            // This must run after DocumentViewModel is set, because both the filter and the new
            // record read its Entity.SystemId. It looks for this issue's Main usage of the
            // document, comparing the enum as int on both sides. When none matches, a new unsaved
            // usage is built, and navigateToNextPage inserts it once its SystemId is found null or
            // empty.
            DocumentUsage = _documentUsageRepository.FindSet(x =>
                    (int)x.LinkedToType == (int)Base.Shared.Model.Enums.LinkedToType.Issue &&
                    x.LinkedToId == _issueId && x.DocumentId == DocumentViewModel.Entity.SystemId &&
                    x.Usage == Base.Shared.Model.Enums.DocumentUsageType.Main)
                .FirstOrDefault() ?? new DocumentUsage
            {
                ProjectId = _projectId,
                LinkedToType = Base.Shared.Model.Enums.LinkedToType.Issue,
                LinkedToId = _issueId,
                DocumentId = DocumentViewModel.Entity.SystemId,
                Usage = Base.Shared.Model.Enums.DocumentUsageType.Main
            };

            // Downloads only when BlobIdx is null; when a blob index exists, onAfterDownloadAction
            // is not called by this method.
            if (DocumentViewModel.Entity.BlobIdx == null)
            {
                download(onAfterDownloadAction);
            }
        }



        /// <summary>
        /// Only sets PointX and PointY on the in-memory DocumentUsage; the values reach the
        /// repository when NextCommand runs navigateToNextPage.
        /// </summary>
        public void UpdatePinpointPositionInDatabase(decimal x, decimal y, Action invalidateBitmap)
        {
            DocumentUsage.PointX = x;
            DocumentUsage.PointY = y;
        }

        public void NavigateToIssue(float x, float y, float aperture) { }

        private void download(Action onAfterDownloadAction)
        {
            // The download is queued on the main thread and not awaited, so ReloadViewModel
            // returns before it finishes. The callback runs only after Download completes, and a
            // null callback is skipped.
            _essentials.DeviceService.BeginInvokeOnMainThread(async () =>
            {
                await DocumentViewModel.Download();
                onAfterDownloadAction?.Invoke();
            });
        }

        private async Task navigateToNextPage()
        {
            // A usage without a SystemId (one built in ReloadViewModel, or the constructor
            // placeholder) is inserted. A usage found in the repository is modified instead.
            if (DocumentUsage.SystemId.IsNullOrEmpty())
            {
                _documentUsageRepository.Insert(DocumentUsage, Base.App.Model.Enums.InsertOptions.Default);
            }
            else
            {
                _documentUsageRepository.Modify(DocumentUsage);
            }

            // Forwards exactly the six values Initialize required, so the photos page gets the
            // same project, link, issue, checklist copy and document context.
            var parameters = new NavigationParameters
                {
                    { NavigationParameterName.Project, _projectId },
                    { NavigationParameterName.LinkedToType, _linkedToType },
                    { NavigationParameterNameBase.SystemId, _linkedToId },
                    { NavigationParameterName.Issue, _issueId },
                    { NavigationParameterName.ChecklistCopy, _checklistCopyId },
                    { NavigationParameterName.Document, _documentId }
                }
                ;

            await _navigationService.NavigateAsync(UiExperience.IssueCreationPhotosPage.ToString(), parameters);
        }
    }
}
