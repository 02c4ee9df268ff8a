/*
 * Download states; NotDownloaded aliases NotStarted, Downloaded aliases Finished, and Corrupt
 * comes after them.
 */
namespace Veldatix.Base.App.Interface.Enums
{
    public enum FileDownloadStatus
    {
        NotStarted,
        Started,
        Finished,
        NotDownloaded = NotStarted,
        Downloaded = Finished,
        Corrupt
    }
}
