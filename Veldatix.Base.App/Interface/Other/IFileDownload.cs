/*
 * A download for a blob-containing item under a parent number. It exposes its status, a started
 * flag, a settable progress percentage and a cancellation token source and token, and
 * DownloadAsync runs it.
 */
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Model.Interfaces;
using System.Threading;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Other
{
    public interface IFileDownload
    {
        string ParentNo { get; }

        IBlobContaining BlobContainingItem { get; }

        double DownloadProcessPercent { get; set; }

        bool DownloadIsStarted { get; }

        FileDownloadStatus DownloadStatus { get; }

        CancellationTokenSource CancellationTokenSource { get; }

        CancellationToken CancellationToken { get; }

        Task DownloadAsync();
    }
}
