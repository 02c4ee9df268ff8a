namespace Veldatix.Base.App.ViewModel.Interfaces.Other
{
    public delegate void ScanResultDelegate(string scannedText);

    public interface IScannerViewModel
    {
        event ScanResultDelegate OnScanResult;

        void HandleScanResult(string scannedText);
    }
}
