/*
 * Tracks the download of one item's content for the UI, holding a progress percentage from 0 to
 * 100, a status and a cancellation source, all raising change notifications. DownloadAsync runs
 * only from NotStarted, marks the item Started and hands itself to the main replicator's
 * PullContentAsync on a worker thread. It then settles on Finished, or back on NotStarted after
 * cancellation or failure. Every status change goes through updateDownloadStatus so
 * DownloadIsStarted and IsLocallyAvailable stay in step with it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Service.Localization;
using Prism.Mvvm;
using Prism.Services;

namespace Veldatix.Base.App.ViewModel.Other
{
    public class FileDownloadViewModel : BindableBase, IFileDownload
    {
        /// <summary>
        /// Bounds of the progress percentage; the constructor and both failure paths reset progress
        /// to the lower one.
        /// </summary>
        public const int MinUpdateProcessValue = 0;
        public const int MaxUpdateProcessValue = 100;

        private readonly Lazy<IMainReplicator> _lazyMainReplicator;
        private readonly IPageDialogService _pageDialogService;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        #region Constructor
        public FileDownloadViewModel(string parentNo, Lazy<IMainReplicator> lazyMainReplicator, IPageDialogService pageDialogService, FileDownloadStatus status = FileDownloadStatus.NotStarted)
        {
            ParentNo = parentNo;
            DownloadProcessPercent = MinUpdateProcessValue;
            // Routed through updateDownloadStatus rather than the property so DownloadIsStarted
            // matches the initial status; an item created as Finished starts out locally
            // available.
            updateDownloadStatus(status);
            CancellationTokenSource = new CancellationTokenSource();
            _lazyMainReplicator = lazyMainReplicator;
            _pageDialogService = pageDialogService;
        }
        #endregion
        #region PropertiesDownload
        public CancellationTokenSource CancellationTokenSource { get; private set; }
        /// <summary>
        /// Stays default until DownloadAsync copies the current source's token into it.
        /// </summary>
        public CancellationToken CancellationToken { get; private set; }
        public IBlobContaining BlobContainingItem { get; set; }

        #region IFileDownloadViewerUpdate implementation
        public string ParentNo { get; }
        public bool IsLocallyAvailable => DownloadStatus == FileDownloadStatus.Finished;
        private double _downloadProcessPercent;

        public double DownloadProcessPercent
        {
            get => _downloadProcessPercent;
            set => SetProperty(ref _downloadProcessPercent, value);
        }
        #endregion
        private bool _downloadIsStarted;

        public bool DownloadIsStarted
        {
            get => _downloadIsStarted;
            set => SetProperty(ref _downloadIsStarted, value);
        }

        private FileDownloadStatus _downloadStatus;
        public FileDownloadStatus DownloadStatus
        {
            get => _downloadStatus;
            private set => SetProperty(ref _downloadStatus, value);
        }
        #endregion
        #region Methods - Download
        public async Task DownloadAsync()
        {
            // Ignores repeat calls while a download runs or after it finished, so a second tap
            // cannot start a parallel pull.
            if (DownloadStatus != FileDownloadStatus.NotStarted)
            {
                return;
            }
            updateDownloadStatus(FileDownloadStatus.Started);

            FileDownloadStatus downloadStatusAfterResultReceived = FileDownloadStatus.Finished;
            try
            {
                CancellationToken = CancellationTokenSource.Token;
                // The token only stops Task.Run from starting the delegate if it is already
                // cancelled; the replicator receives this object, which exposes the token and the
                // progress property.
                await Task.Run(() => _lazyMainReplicator.Value.PullContentAsync(this), CancellationToken);
            }
            catch (OperationCanceledException)
            {
                downloadStatusAfterResultReceived = FileDownloadStatus.NotStarted;
                DownloadProcessPercent = MinUpdateProcessValue;
                // A cancelled source stays cancelled, so a fresh one is made to allow a later
                // retry.
                CancellationTokenSource = new CancellationTokenSource();
            }
            catch (Exception)
            {
                downloadStatusAfterResultReceived = FileDownloadStatus.NotStarted;
                DownloadProcessPercent = MinUpdateProcessValue;
                // Other failures also go back to NotStarted so the download can be retried, and
                // show a localized error alert.
                await _pageDialogService.DisplayAlertAsync(_res.Error, _res.msgCanNotDownloadContent, _res.OK);
            }
            updateDownloadStatus(downloadStatusAfterResultReceived);
        }

        private void updateDownloadStatus(FileDownloadStatus status)
        {
            DownloadStatus = status;
            DownloadIsStarted = DownloadStatus == FileDownloadStatus.Started;
            RaisePropertyChanged(nameof(IsLocallyAvailable));
        }
        #endregion
    }
}
