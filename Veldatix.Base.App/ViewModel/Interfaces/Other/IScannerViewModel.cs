/*
 * Declares a callback type that takes scanned text, and a command that opens or closes a scanner.
 */
using Prism.Commands;

namespace Veldatix.Base.App.ViewModel.Interfaces.Other
{
    public delegate void ScanResultDelegate(string scannedText);

    public interface IScannerViewModel
    {
        DelegateCommand OpenCloseScannerCommand { get; }
    }
}
