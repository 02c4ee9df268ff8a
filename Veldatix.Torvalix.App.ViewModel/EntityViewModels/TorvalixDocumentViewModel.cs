/*
 * Extends the base document view model with project linking. It carries the project's numbers,
 * element codes and plot numbers, joins them into picker text, and offers download, delete, draw
 * and link commands; each command checks an enable flag that starts from isEditable. Download
 * first runs the optional details callback, then either opens the stored blob or downloads content
 * and opens that, marking the current download as not downloaded, downloaded or corrupt.
 * HasNewVersion compares the content version with the document version, once at construction and
 * again after downloaded content is taken. Drawing and linking navigate to popups, and on tablets
 * the photo editor is requested through an event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Prism.Navigation;
using Prism.Commands;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.Service.Other;
using AppDevice = Veldatix.Torvalix.App.Service.Other.AppDevice;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class TorvalixDocumentViewModel : DocumentViewModel
    {
        #region fields

        #region dependencies

        private readonly ISqliteBlobStorage _blobStorage;
        private readonly INavigationService _navigationService;

        #endregion

        /// <summary>
        /// Project context, passed unchanged to every link picker.
        /// </summary>
        private readonly Guid? _projectId;
        /// <summary>
        /// May be null or empty; PickerText skips such a list, and the matching picker receives it
        /// as given.
        /// </summary>
        private readonly IEnumerable<string> _projectNos;
        private readonly IEnumerable<string> _elementCodes;
        private readonly IEnumerable<string> _plotNos;
        /// <summary>
        /// Decide whether Plots and Elements appear in the link action sheet; Project is always
        /// offered.
        /// </summary>
        private readonly bool _projectHasPlots;
        private readonly bool _projectHasElements;
        /// <summary>
        /// Optional; NavigateToDetails awaits it with the document's SystemId and does nothing when
        /// it is null.
        /// </summary>
        private readonly Func<Guid?, Task> _navigateToDetailsAction;

        private bool _isDeleteCommandEnabled;
        private bool _isDrawCommandEnabled;
        private bool _isLinkCommandEnabled;
        private bool _hasNewVersion;

        /// <summary>
        /// Both resource classes are named EmbeddedResources and both namespaces are imported, so
        /// full names avoid ambiguity; this one supplies the link and delete dialog texts.
        /// </summary>
        protected readonly Veldatix.Torvalix.App.Service.Localization.EmbeddedResources TorvalixRes =
            Veldatix.Torvalix.App.Service.Localization.EmbeddedResources.Instance;

        protected readonly Veldatix.Base.App.Service.Localization.EmbeddedResources BaseRes =
            Veldatix.Base.App.Service.Localization.EmbeddedResources.Instance;

        #endregion

        public TorvalixDocumentViewModel(Veldatix.Base.App.Model.Models.Document entity,
            IViewModelEssentials viewModelEssentials,
            INavigationService navigationService,
            ITorvalixDocumentRepository documentRepository,
            ISqliteBlobStorage blobStorage,
            IBlobExtensionFactory blobExtensionFactory,
            Lazy<IFileDownloadViewModelFactory> fileDownloadViewModelFactory,
            IFileOpenService fileOpenService,
            IPhotoService photoService,
            Guid? projectId,
            IEnumerable<string> projectNos,
            IEnumerable<string> elementCodes,
            IEnumerable<string> plotNos,
            bool projectHasPlots,
            bool projectHasElements,
            bool isEditable,
            Action<int?> onAfterDeleteAction = null,
            Func<Guid?, Task> navigateToDetailsAction = null) : base(entity, viewModelEssentials, navigationService,
            documentRepository, blobExtensionFactory, fileDownloadViewModelFactory, photoService, isEditable,
            fileOpenService, onAfterDeleteAction)
        {
            _blobStorage = blobStorage;
            _navigationService = navigationService;
            _projectId = projectId;
            _projectNos = projectNos;
            _elementCodes = elementCodes;
            _plotNos = plotNos;
            _projectHasPlots = projectHasPlots;
            _projectHasElements = projectHasElements;
            _navigateToDetailsAction = navigateToDetailsAction;

            // The can-execute lambdas read the flags only when called, so the flags set below
            // still take effect after the commands exist.
            DownloadCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(Download);
            DeleteCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(deleteDocument,
                () => IsDeleteCommandEnabled);
            DrawCommand = viewModelEssentials.CommandFactory.CreateCommand(navigatePhotoEditPage,
                () => IsDrawCommandEnabled);
            LinkCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(linkEntities,
                () => IsLinkCommandEnabled);

            IsDeleteCommandEnabled = isEditable;
            IsDrawCommandEnabled = isEditable;
            IsLinkCommandEnabled = isEditable;
            // Computed here from the entity's version fields; TakeDownloadedContent computes it
            // again.
            HasNewVersion = hasNewVersion();
        }

        #region Properties

        public DelegateCommand DownloadCommand { get; set; }
        public DelegateCommand DrawCommand { get; }
        public DelegateCommand LinkCommand { get; }
        public DelegateCommand DeleteCommand { get; set; }

        public bool IsDeleteCommandEnabled
        {
            get => _isDeleteCommandEnabled;
            set
            {
                SetProperty(ref _isDeleteCommandEnabled, value);
            }
        }

        public bool IsDrawCommandEnabled
        {
            get => _isDrawCommandEnabled;
            set
            {
                SetProperty(ref _isDrawCommandEnabled, value);
            }
        }

        public bool IsLinkCommandEnabled
        {
            get => _isLinkCommandEnabled;
            set
            {
                SetProperty(ref _isLinkCommandEnabled, value);
            }
        }

        public bool HasNewVersion
        {
            get => _hasNewVersion;
            set
            {
                SetProperty(ref _hasNewVersion, value);
            }
        }

        public int IssueCount { get; set; }

        /// <summary>
        /// Joins each non-empty list with commas and adds one leading space per list. Example:
        /// projects P1 and P2, no element codes and plot 7 give " P1,P2 7". When every list is null
        /// or empty, the result is an empty string.
        /// </summary>
        public string PickerText
        {
            get
            {
                var val = string.Empty;

                if (_projectNos != null && _projectNos.Any())
                {
                    val += $" {string.Join(",", _projectNos)}";
                }

                if (_elementCodes != null && _elementCodes.Any())
                {
                    val += $" {string.Join(",", _elementCodes)}";
                }

                if (_plotNos != null && _plotNos.Any())
                {
                    val += $" {string.Join(",", _plotNos)}";
                }

                return val;
            }
        }


        #endregion

        #region methods

        /// <summary>
        /// Sets IssueCount and returns the same instance, so the call can be chained.
        /// </summary>
        public TorvalixDocumentViewModel AddIssueCount(int count)
        {
            IssueCount = count;
            return this;
        }

        /// <summary>
        /// The returned task finishes when the background work does; failures during the content
        /// download are caught and only reset the status.
        /// </summary>
        public async Task Download()
        {
            // Resets the current download's status before the background work starts; with no
            // current download this does nothing.
            updateDownloadStatus(FileDownloadStatus.NotDownloaded);
            await Task.Run(async () =>
            {
                // Stops a second run while one is in progress; each later return sets the flag
                // back to false.
                if (IsDownloading)
                {
                    return;
                }

                IsDownloading = true;

                // The details callback runs before any file work; if PreventFileDownload is true
                // afterwards, the method stops here.
                await NavigateToDetails();
                if (PreventFileDownload)
                {
                    IsDownloading = false;
                    return;
                }

                // With no current download object, the already stored BlobFile is judged and
                // opened as it is.
                if (CurrentDownload is null)
                {
                    var blob = BlobFile;
                    // A missing blob is NotDownloaded. A PDF (extension compared ignoring case)
                    // whose bytes are all zero is Corrupt, and anything else is Downloaded.
                    // Example: four zero bytes named plan.pdf are Corrupt, the same bytes named
                    // plan.png are Downloaded, and an empty PDF array is also Corrupt because All
                    // is true when there are no elements.
                    if (blob == null)
                    {
                        updateDownloadStatus(FileDownloadStatus.NotDownloaded);
                    }
                    else if (Path.GetExtension(Entity.FileName).Equals(".PDF", StringComparison.OrdinalIgnoreCase) &&
                             blob.All(b => b == 0x00))
                    {
                        updateDownloadStatus(FileDownloadStatus.Corrupt);
                    }
                    else
                    {
                        updateDownloadStatus(FileDownloadStatus.Downloaded);
                    }
                    await FileOpenService.OpenFile(Entity.FileName, blob);
                    IsDownloading = false;
                    return;
                }

                try
                {
                    // Downloads through the current download object, then reads BlobFile again to
                    // get what was stored.
                    await DownloadContent(CurrentDownload);
                    var content = BlobFile;
                    // Notifies bindings of HasNewVersion; the value itself is recomputed in
                    // TakeDownloadedContent.
                    RaisePropertyChanged(nameof(HasNewVersion));
                    if (content == null)
                    {
                        updateDownloadStatus(FileDownloadStatus.NotDownloaded);
                        IsDownloading = false;
                        return;
                    }
                    
                    // Applies the same all-zero PDF test as the stored-blob branch.
                    if (Path.GetExtension(Entity.FileName).Equals(".PDF", StringComparison.OrdinalIgnoreCase) &&
                        content.All(b => b == 0x00))
                    {
                        updateDownloadStatus(FileDownloadStatus.Corrupt);
                    }
                    else
                    {
                        updateDownloadStatus(FileDownloadStatus.Downloaded);
                    }
                    
                    await FileOpenService.OpenFile(Entity.FileName, content);
                    IsDownloading = false;
                }
                catch
                {
                    // Any exception from downloading or opening is swallowed; the status goes back
                    // to NotDownloaded and the guard is released.
                    updateDownloadStatus(FileDownloadStatus.NotDownloaded);
                    IsDownloading = false;
                }
            });
        }
        
        protected override void TakeDownloadedContent()
        {
            // The base runs first, so HasNewVersion is recomputed from the version fields as the
            // base left them on Entity.
            base.TakeDownloadedContent();
            HasNewVersion = hasNewVersion();
        }

        private bool hasNewVersion()
        {
            // True when the stored content version is lower than the document version, comparing
            // major first and then minor. Example: content 1.2 against document 1.3 gives true,
            // and content 2.0 against document 1.9 gives false. Version throws if either number is
            // negative.
            return new Version(Entity.ContentMajorVersion, Entity.ContentMinorVersion) <
                   new Version(Entity.MajorVersion, Entity.MinorVersion);
        }

        protected override async Task NavigateToDetails()
        {
            // Replaces the base navigation entirely: only the supplied delegate runs, and without
            // one Download goes straight to the file.
            if (_navigateToDetailsAction == null)
            {
                return;
            }

            await _navigateToDetailsAction(Entity.SystemId);
        }

        private void updateDownloadStatus(FileDownloadStatus status)
        {
            // Reads CurrentDownload once, so the null check and the call use the same object. The
            // non-public instance method updateDownloadStatus is then looked up on that object's
            // runtime type and invoked with the status.
            var currentDownload = CurrentDownload;
            currentDownload?.GetType().GetMethod("updateDownloadStatus",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(
                currentDownload, new object[] { status });
        }

        private async Task deleteDocument()
        {
            // Rechecks the flag, so a call while deleting is disabled does nothing.
            if (IsDeleteCommandEnabled == false)
            {
                return;
            }

            // Only confirming with Delete reaches DeleteEntity; Cancel returns.
            if (await Essentials.PageDialogService.DisplayAlertAsync(TorvalixRes.Confirm, TorvalixRes.msgConfirmDelete,
                    TorvalixRes.Delete, TorvalixRes.Cancel) == false)
            {
                return;
            }

            DeleteEntity();
        }

        private void navigatePhotoEditPage()
        {
            if (IsDrawCommandEnabled == false)
            {
                return;
            }

            // A non-editable image gets an error alert, which is not awaited, and no navigation
            // happens.
            if (IsEditableImage == false)
            {
                Essentials.PageDialogService.DisplayAlertAsync(Res.Error, Res.DocumentNotEditable, Res.OK);
                return;
            }

            // The photo edit page receives the document's Idx and the editability flag.
            var parameters = new NavigationParameters()
                .Add(NavigationParameterNameBase.Idx, Entity.Idx)
                .Add(NavigationParameterNameBase.IsEditable, IsEditable);

            // On tablets the page is requested through the event aggregator instead of the
            // navigation service.
            if (AppDevice.IsTablet())
            {
                var navigationInfo = new NavigationInfo
                {
                    UiExperience = UiExperienceBase.PhotoEditPage.ToString(),
                    Parameters = parameters
                };

                Essentials.EventAggregator.GetEvent<TabletGoForwardRequested>()
                    .Publish(navigationInfo);
                return;
            }


            // Not awaited, so the command returns before the navigation completes.
            _navigationService.NavigateAsync(UiExperienceBase.PhotoEditPage, parameters);
        }
        
        private async Task linkEntities()
        { 
            // Runs as a logged user action named by the runtime type name, a dot and the name from
            // Global.GetCurrentMethodName.
            await Essentials.LoggedMethodRunner.ExecuteUserActionAsync(async () =>
            {
                if (IsLinkCommandEnabled == false)
                {
                    return;
                }
                
                // Project always comes first; Plots and then Elements are added only when the
                // project has them. Example: a project with plots but no elements shows Project
                // and Plots.
                var optionList = new List<string> {TorvalixRes.Project};
                
                if (_projectHasPlots)
                {
                    optionList.Add(TorvalixRes.Plots);
                }

                if (_projectHasElements)
                {
                    optionList.Add(TorvalixRes.Elements);
                }

                // No cancel or destruction button is passed. The result is compared with the
                // localized labels, so a result that matches none of them does nothing.
                var option = await Essentials.PageDialogService.DisplayActionSheetAsync(TorvalixRes.Link, null, null, optionList.ToArray());

                if (option == TorvalixRes.Project)
                {
                    pickProject();
                }

                if (option == TorvalixRes.Elements)
                {
                    pickElements();
                }

                if (option == TorvalixRes.Plots)
                {
                    pickPlots();
                }
            }, GetType().Name + "." + Global.GetCurrentMethodName());
        }

        private void pickProject()
        {
            // Every picker receives the document's SystemId, the project id and the current values
            // of its kind; here those are the project numbers.
            NavigationService.NavigateAsync(UiExperience.ProjectsPickerPopup.ToString(),
                new NavigationParameters()
                    .Add(NavigationParameterName.Document, Entity.SystemId)
                    .Add(NavigationParameterName.Project, _projectId)
                    .Add(NavigationParameterName.Projects, _projectNos));
        }
        
        private void pickElements()
        {
            // Sends the current element codes, which may be null.
            NavigationService.NavigateAsync(UiExperience.ElementsPickerPopup.ToString(),
                new NavigationParameters()
                    .Add(NavigationParameterName.Document, Entity.SystemId) 
                    .Add(NavigationParameterName.Project, _projectId)
                    .Add(NavigationParameterName.Elements, _elementCodes));
        }
        
        private void pickPlots()
        {
            // Sends the current plot numbers, which may be null.
            NavigationService.NavigateAsync(UiExperience.PlotsPickerPopup.ToString(),
                new NavigationParameters()
                    .Add(NavigationParameterName.Document, Entity.SystemId) 
                    .Add(NavigationParameterName.Project, _projectId)
                    .Add(NavigationParameterName.Plots, _plotNos));
        }

        #endregion
    }
}
