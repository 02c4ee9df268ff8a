/*
 * Sends a database export to the server in one of three ways: posting bytes through the write
 * communicator, PUT-ing a file stream to a SAS URL, or POSTing a stream to an export URL. The two
 * Get methods ask the server for those target strings. The stream uploads take such a string as
 * their destination and report progress as they go.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.Shared.Model.Services;

namespace Veldatix.Base.App.Communicator.Communicators
{
    public class DbExportCommunicator : IDbExportCommunicator
    {
        private readonly IReadCommunicator _readCommunicator;
        private readonly IWriteCommunicator _writeCommunicator;

        public DbExportCommunicator(IReadCommunicator readCommunicator, IWriteCommunicator writeCommunicator)
        {
            _readCommunicator = readCommunicator;
            _writeCommunicator = writeCommunicator;
        }

        public async Task PostDbAsync(string resourceNo, byte[] dbContent, string fileName, IProgress<UploadDataProgress> progressReporter)
        {
            await _writeCommunicator.PostFileRequestAsync($"users/{resourceNo.UrlSafe()}/databases", fileName, dbContent, progressReporter, true);
        }

        public async Task<string> GetDbExportUrl(string resourceNo, string fileName)
        {
            // A resource number that IsNullOrEmpty rejects becomes "unknown-resource", so the path
            // never has an empty segment. fileName goes into the query as given, without UrlSafe.
            resourceNo = resourceNo.IsNullOrEmpty() ? "unknown-resource" : resourceNo;
            var outputUrl = await _readCommunicator.GetRequestAsync<string>(
                $"users/{resourceNo.UrlSafe()}/databases/exporturl?filename={fileName}");

            return outputUrl;
        }

        public async Task<string> GetDbExportSasToken(string resourceNo, string fileName)
        {
            resourceNo = resourceNo.IsNullOrEmpty() ? "unknown-resource" : resourceNo;
            var sasToken = await _readCommunicator.GetRequestAsync<string>(
                $"users/{resourceNo.UrlSafe()}/databases/sastoken?filename={fileName}");

            return sasToken;
        }

        /// <summary>
        /// The whole sasToken string becomes the request URI, so it must be an absolute URL with
        /// its query. Otherwise new Uri throws UriFormatException before anything is sent.
        /// </summary>
        public async Task PostDbToAzureBlobStorage(string sasToken, FileStream fileStream, IProgress<UploadDataProgress> progressReporter)
        {
            var handler = new HttpClientHandler();
            using (var client = new HttpClient(handler))
            {
                // Wraps the stream so sent and total byte counts arrive in chunks of 4096. Each
                // count becomes an UploadDataProgress with an empty name, and a null reporter just
                // skips reporting.
                var progressableContent = new ProgressableContent(new StreamContent(fileStream), 4096,
                        (sent, total) =>
                        {
                            progressReporter?.Report(new UploadDataProgress(string.Empty, (int)sent, (int)total));
                        });

                var request = new HttpRequestMessage
                {
                    RequestUri = new Uri(sasToken),
                    Method = HttpMethod.Put,
                    Content = progressableContent
                };

                // Blob storage's Put Blob requires x-ms-blob-type, and BlockBlob creates the blob
                // as a block blob.
                request.Headers.Add("x-ms-blob-type", "BlockBlob"); // https://docs.microsoft.com/en-us/azure/storage/blobs/storage-manage-access-to-resources
                var response = await client.SendAsync(request);
                // A non-success status throws HttpRequestException, so the caller never mistakes a
                // rejected upload for success.
                response.EnsureSuccessStatusCode();
            }
        }

        /// <summary>
        /// Same progress wrapping as the blob upload, but sent as a plain POST to outputUrl with no
        /// extra header.
        /// </summary>
        public async Task PostDbToAzureAsync(string outputUrl, FileStream fileStream, IProgress<UploadDataProgress> progressReporter)
        {
            var handler = new HttpClientHandler();
            using (var client = new HttpClient(handler))
            {
                var progressableContent = new ProgressableContent(new StreamContent(fileStream), 4096,
                    (sent, total) =>
                    {
                        progressReporter?.Report(new UploadDataProgress(string.Empty, (int)sent, (int)total));
                    });

                var response = await client.PostAsync(outputUrl, progressableContent);
                response.EnsureSuccessStatusCode();
            }
        }
    }
}
