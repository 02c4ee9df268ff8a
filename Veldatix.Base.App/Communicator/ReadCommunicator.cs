/*
 * Performs GET requests against the configured server and returns deserialized objects or raw
 * downloaded bytes. Each method resolves the path through IUrlBuilder and sends it with the base
 * class's Client. On a non-success status it reads the body before EnsureSuccessStatusCode throws,
 * so ICommunicationExceptionHandler receives the status and error body and throws the mapped
 * exception. GetRequestAsync retries on TaskCanceledException with back-off, while the download
 * methods copy the body in chunks, report progress and follow the download's cancellation token.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.Shared.Model.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Polly;

namespace Veldatix.Base.App.Communicator
{
    public class ReadCommunicator : CommunicatorBase, IReadCommunicator
    {
        private readonly IUrlBuilder _urlBuilder;
        private readonly ICommunicationExceptionHandler _communicationExceptionHandler;
        /// <summary>
        /// Wait before each retry: Polly passes 1 for the first retry and 2 for the second, so the
        /// waits are 2 and 4 seconds.
        /// </summary>
        private readonly Func<int, TimeSpan> _waitTimeProvider = r => TimeSpan.FromSeconds(Math.Pow(2, r));

        public ReadCommunicator(
            IUrlBuilder urlBuilder,
            IHttpClientFactory httpClientFactory,
            ICommunicationExceptionHandler communicationExceptionHandler)
            : base(httpClientFactory)
        {
            _urlBuilder = urlBuilder;
            _communicationExceptionHandler = communicationExceptionHandler;
        }

        public async Task<T> GetRequestAsync<T>(
            string relativeUrl,
            CancellationToken cancellationToken = default,
            Guid correlationId = default)
        {
            // Declared outside the retry lambda so the catch blocks see the response and body of
            // the last attempt.
            HttpResponseMessage response = null;
            string responseContent = string.Empty;
            string url = _urlBuilder.CreateUrl(relativeUrl);

            try
            {
                // Only TaskCanceledException is retried, at most twice, so there are up to three
                // attempts; other failures, including the status exception below, go straight to
                // the catch blocks.
                await Policy
                    .Handle<TaskCanceledException>()
                    .WaitAndRetryAsync(2, _waitTimeProvider)
                    .ExecuteAsync(async ct =>
                    {
                        response = await Client.GetAsync(url, ct, correlationId);
                        // Read before the status check so an error body is available to the
                        // handler.
                        responseContent = await response.Content.ReadAsStringAsync();

                        if (!response.IsSuccessStatusCode)
                        {
                            response.EnsureSuccessStatusCode();
                        }
                    }, cancellationToken);

                // Checks that the body is valid JSON before converting. Non-JSON text raises
                // JsonReaderException and is converted to T with Convert.ChangeType below, and a
                // failing conversion there is not passed to the handler.
                JToken.Parse(responseContent);
                return JsonToEntity<T>(responseContent);
            }
            catch (JsonReaderException)
            {
                //Single string can throw JsonReaderException, no reason to handle it.
                //Api returns just true or false (2020 Sep 20)
                return (T)Convert.ChangeType(responseContent, typeof(T));
            }
            catch (Exception e)
            {
                // GetDictionary from the base class records the URL and method; bodies starting
                // with "<" are treated as HTML and also get the exception message.
                var additionalInfo = GetDictionary(url, "GET");

                //Not JSON format of response just add exception message for easier debug.
                if (responseContent?.StartsWith("<") == true)
                {
                    AddExceptionMessageToDictionary(additionalInfo, e);
                }

                // CommunicationExceptionHandler ends by throwing, so the return after the try is
                // reached only with a handler that returns.
                _communicationExceptionHandler.HandleException(e, response?.StatusCode, responseContent, additionalInfo);
            }

            return default;
        }

        public async Task<T> GetRequestStreamAsync<T>(
            string relativeUrl,
            IFileDownload fileDownload,
            Guid correlationId = default)
        {
            HttpResponseMessage response = null;
            string responseContent = string.Empty;
            string url = _urlBuilder.CreateUrl(relativeUrl);

            try
            {
                // This means "throw on cancel request"
                fileDownload.CancellationToken.ThrowIfCancellationRequested();

                // No retry policy applies here, unlike GetRequestAsync; the download's own token
                // cancels the request.
                response = await Client.GetAsync(url, fileDownload.CancellationToken, correlationId);

                if (!response.IsSuccessStatusCode)
                {
                    // The body is read only on failure, for the handler; on success the content
                    // stream is consumed below instead.
                    responseContent = await response.Content.ReadAsStringAsync();
                    response.EnsureSuccessStatusCode(); //Throws HttpRequestException
                }

                const string utfEncodingName = "utf-8";
                var encoding = Encoding.GetEncoding(utfEncodingName);
                var result = await readByteArrayFromStream(response, fileDownload);

                return JsonToEntity<T>(encoding.GetString(result));
            }
            catch (Exception e)
            {
                _communicationExceptionHandler.HandleException(e, response?.StatusCode, responseContent);
            }

            return default;
        }

        public async Task<byte[]> GetRequestStreamAsBinaryAsync(
            string relativeUrl,
            IFileDownload fileDownload,
            Guid correlationId = default)
        {
            HttpResponseMessage response = null;
            string responseContent = string.Empty;
            string url = _urlBuilder.CreateUrl(relativeUrl);

            try
            {
                // Same flow as GetRequestStreamAsync, including the early cancellation check, but
                // the bytes are returned undecoded and the fallback below is an empty array.
                fileDownload.CancellationToken.ThrowIfCancellationRequested();
                response = await Client.GetAsync(url, fileDownload.CancellationToken, correlationId);

                if (!response.IsSuccessStatusCode)
                {
                    responseContent = await response.Content.ReadAsStringAsync();
                    response.EnsureSuccessStatusCode(); //Throws HttpRequestException
                }

                return await readByteArrayFromStream(response, fileDownload);
            }
            catch (Exception e)
            {
                _communicationExceptionHandler.HandleException(e, response?.StatusCode, responseContent);
            }

            return Array.Empty<byte>();
        }

        private async Task<byte[]> readByteArrayFromStream(HttpResponseMessage response, IFileDownload download)
        {
            long contentLength = response.Content.Headers.ContentLength.GetValueOrDefault();

            using (Stream responseStream = await response.Content.ReadAsStreamAsync())
            {
                return await extractByteArrayFromStream(responseStream, download, contentLength);
            }
        }

        private async Task<byte[]> extractByteArrayFromStream(
            Stream source,
            IFileDownload download,
            long presumedLength)
        {
            // Copies in 80 KB chunks into a MemoryStream until ReadAsync returns 0 at end of
            // stream.
            const int bufferSize = 1024 * 80;
            byte[] buffer = new byte[bufferSize];
            long totalBytesRead = 0;
            // A missing Content-Length arrives as 0 and becomes 1 here, avoiding a division by
            // zero in the progress formula.
            presumedLength = presumedLength == 0 ? 1 : presumedLength;

            using (var memoryStream = new MemoryStream())
            {
                int bytesRead;

                while ((bytesRead = await source.ReadAsync(buffer, 0, buffer.Length)) != 0)
                {
                    // Checked after each chunk arrives and before it is stored; the resulting
                    // OperationCanceledException reaches the caller's catch and so the exception
                    // handler.
                    if (download.CancellationToken.IsCancellationRequested)
                    {
                        download.CancellationToken.ThrowIfCancellationRequested();
                    }

                    await memoryStream.WriteAsync(buffer, 0, bytesRead);
                    totalBytesRead += bytesRead;
                    // Reports a fraction, not a percentage, because multiplying and dividing by
                    // 100 cancel out. Example: 40960 of 81920 bytes gives 0.5. With no
                    // Content-Length the denominator is 1, so the value equals the bytes read.
                    download.DownloadProcessPercent = totalBytesRead * 100d / presumedLength / 100d;
                }

                return memoryStream.ToArray();
            }
        }
    }
}
