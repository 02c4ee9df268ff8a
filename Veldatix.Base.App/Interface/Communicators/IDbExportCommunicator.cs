/*
 * Uploads a database export for a resource by one of three routes. The first posts the bytes
 * directly, reporting progress. The other two each pair a getter, returning a URL or a SAS token,
 * with a stream upload that takes that value, and both uploads also report progress.
 */
using Veldatix.Base.App.Interface.Storage;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Communicators
{
    public interface IDbExportCommunicator
    {
        Task PostDbAsync(string resourceNo, byte[] dbContent, string fileName, IProgress<UploadDataProgress> progressReporter);

        Task<string> GetDbExportUrl(string resourceNo, string fileName);

        Task PostDbToAzureAsync(string outputUrl, FileStream fileStream, IProgress<UploadDataProgress> progressReporter);

        Task<string> GetDbExportSasToken(string resourceNo, string fileName);

        Task PostDbToAzureBlobStorage(string sasToken, FileStream fileStream, IProgress<UploadDataProgress> progressReporter);
    }
}
