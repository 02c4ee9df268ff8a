/*
 * Backs a scan toolbar button. The command flips scanner visibility and swaps the button text and
 * icon between scan and cancel. Scan results from the view are passed to OnScanResult subscribers
 * at most once per second. AfterOpenCloseScanner lets the view report that the scanner opened or
 * closed, forwarding this to OnAfterOpenCloseScanner.
 */
using Xamarin.Essentials;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Prism.Commands;
using Prism.Mvvm;
using Xamarin.Forms;
using System;
using Veldatix.Base.App.Service.Localization;

namespace Veldatix.Base.App.ViewModel.Other;

public class ScannerViewModel : BindableBase, IScannerViewModel
{
    private bool _isScannerVisible;
    /// <summary>
    /// Starting at MinValue lets the first scan through, since any current time is later than
    /// MinValue plus one second.
    /// </summary>
    private DateTime _lastScanTimestamp;
    private EmbeddedResources _res = EmbeddedResources.Instance;
    private string _scanToolbarItemText;
    private FileImageSource _scanToolbarItemIcon;

    public ScannerViewModel()
    {
        OpenCloseScannerCommand = new DelegateCommand(openCloseScanner);
        _lastScanTimestamp = DateTime.MinValue;
        ScanToolbarItemText = _res.Scan;
        ScanToolbarItemIcon = (FileImageSource)ImageSource.FromFile("scan.png");
    }

    public event ScanResultDelegate OnScanResult;
    public event Action OnAfterOpenCloseScanner;

    public DelegateCommand OpenCloseScannerCommand { get; }
    
    public bool IsScannerVisible
    {
        get => _isScannerVisible;
        set => SetProperty(ref _isScannerVisible, value);
    }

    public string ScanToolbarItemText
    {
        get => _scanToolbarItemText;
        set => SetProperty(ref _scanToolbarItemText, value);
    }

    public FileImageSource ScanToolbarItemIcon
    {
        get => _scanToolbarItemIcon;
        set => SetProperty(ref _scanToolbarItemIcon, value);
    }

    public void HandleScanResult(string scannedText)
    {
        // Drops results within one second of the last accepted scan. For example, after a scan
        // accepted at 10.0 s, a read at 10.4 s is ignored and one at 11.2 s is passed on. The
        // timestamp moves only on accepted scans, so repeated reads cannot extend the block.
        if (DateTime.Now < _lastScanTimestamp.AddSeconds(1)) return;

        _lastScanTimestamp = DateTime.Now;

        OnScanResult?.Invoke(scannedText);
    }

    public void AfterOpenCloseScanner()
    {
        OnAfterOpenCloseScanner?.Invoke();
    }

    private void openCloseScanner()
    {
        IsScannerVisible = !IsScannerVisible;
        ScanToolbarItemText = IsScannerVisible ? _res.Cancel : _res.Scan;
        ScanToolbarItemIcon = IsScannerVisible ? (FileImageSource)ImageSource.FromFile("cancelScan.png") : (FileImageSource)ImageSource.FromFile("scan.png");
    }
}
