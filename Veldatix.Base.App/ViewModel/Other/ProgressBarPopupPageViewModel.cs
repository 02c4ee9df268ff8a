/*
 * Uploads all databases to the server while a popup shows a progress bar, then closes the popup
 * and shows a status alert. Navigation calls Initialize, which gets a progress reporter from the
 * factory, subscribes to its ProgressChanged event and starts the upload without awaiting it. Each
 * reported percentage animates the bar on the main thread. Reaching 1 and failing both navigate
 * back, show an alert and unsubscribe the handler.
 */
using System;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Veldatix.Base.App.ViewModel.Other;

public class ProgressBarPopupPageViewModel : Prism.Mvvm.BindableBase, Prism.Navigation.IInitialize
{
    protected readonly IPageDialogService PageDialogService;
    private readonly IDbExportReplicator _dbExportReplicator;
    private readonly INavigationService _navigationService;
    private readonly IProgressReporterFactory _progressReporterFactory;
    private readonly IDeviceService _deviceService;
    protected readonly EmbeddedResources Resources = EmbeddedResources.Instance;
    /// <summary>
    /// Null until Initialize runs; the upload call and both unsubscribe paths share this one
    /// instance.
    /// </summary>
    private Progress<UploadDataProgress> _progressReporter;

    public ProgressBarPopupPageViewModel(
        IDbExportReplicator dbExportReplicator,
        INavigationService navigationService, 
        IPageDialogService pageDialogService,
        IProgressReporterFactory progressReporterFactory, IDeviceService deviceService)
    {
        PageDialogService = pageDialogService;
        _dbExportReplicator = dbExportReplicator;
        _navigationService = navigationService;
        _progressReporterFactory = progressReporterFactory;
        _deviceService = deviceService;
    }

    /// <summary>
    /// Must be set by the view before the first progress report arrives, because UpdateProgress
    /// dereferences it on the main thread.
    /// </summary>
    public ProgressBar ProgressBarControl { get; set; }

    public void Initialize(INavigationParameters parameters)
    {
        _progressReporter = _progressReporterFactory.GetProgressReporter();
        _progressReporter.ProgressChanged += ProgressUpdater_ProgressChanged;

        SendDbToServer();
    }

    /// <summary>
    /// Declared async void so Initialize can return at once, and exceptions are caught here because
    /// nothing awaits this method. On failure the handler is removed first, so later reports no
    /// longer reach UpdateProgress, and the exception message becomes the alert text.
    /// </summary>
    private async void SendDbToServer()
    {
        try
        {
            await _dbExportReplicator.SendDbToServerAsync(DatabaseType.All, _progressReporter);
        }
        catch (Exception ex)
        {
            _progressReporter.ProgressChanged -= ProgressUpdater_ProgressChanged;
            _deviceService.BeginInvokeOnMainThread(async () =>
            {
                await _navigationService.GoBackAsync();
                await PageDialogService.DisplayAlertAsync(Resources.DbSendStatus, ex.Message, Resources.OK);
            });
        }
    }


    private void ProgressUpdater_ProgressChanged(object sender, UploadDataProgress e)
    {
        UpdateProgress(e.PercentComplete);
    }

    private void UpdateProgress(double progressValue)
    {
        _deviceService.BeginInvokeOnMainThread(async () =>
        {
            // Animates from the current value to progressValue over 4000 ms, and the completion
            // branch waits for that animation, so the popup closes about four seconds after the
            // report of 1 is handled.
            await ProgressBarControl.ProgressTo(progressValue, 4000, Easing.Linear);
            if (progressValue == 1)
            {
                await _navigationService.GoBackAsync();
                await PageDialogService.DisplayAlertAsync(Resources.DbSendStatus, Resources.DbSendedMessage, Resources.OK);

                // Resets the bar and unsubscribes after completion, so the control and reporter
                // stop reacting to any further reports.
                ProgressBarControl.Progress = 0;
                _progressReporter.ProgressChanged -= ProgressUpdater_ProgressChanged;
            }
        });
    }
}
