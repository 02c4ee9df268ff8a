/*
 * Sends state-changing requests: DELETE, JSON POST and multipart file uploads. Every method
 * resolves the URL through IUrlBuilder, reads the response body only when the status is not
 * successful, and lets EnsureSuccessStatusCode throw. It then hands the exception, with the URL,
 * the method and, for uploads, the file name and size, to ICommunicationExceptionHandler, which
 * throws the mapped exception. The public upload overloads funnel into two private workers. One
 * sends a JSON part, optional link parts and the file bytes, then deserializes the reply as T; the
 * other sends only a file, from bytes or a stream, with optional progress reporting and no reply
 * body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Services;
using Newtonsoft.Json;

namespace Veldatix.Base.App.Communicator
{
    public class WriteCommunicator : CommunicatorBase, IWriteCommunicator
    {
        private readonly IUrlBuilder _urlBuilder;
        private readonly ICommunicationExceptionHandler _communicationExceptionHandler;

        public WriteCommunicator(
            IUrlBuilder urlBuilder,
            IHttpClientFactory httpClientFactory,
            ICommunicationExceptionHandler communicationExceptionHandler)
            : base(httpClientFactory)
        {
            _urlBuilder = urlBuilder;
            _communicationExceptionHandler = communicationExceptionHandler;
        }

        public async Task DeleteRequestAsync(string relativeUrl, Guid correlationId = default)
        {
            HttpResponseMessage response = null;
            string responseContent = string.Empty;
            string url = _urlBuilder.CreateUrl(relativeUrl);

            try
            {
                // Only success or failure matters here; no response body is read on success.
                response = await Client.DeleteAsync(url, correlationId);

                if (!response.IsSuccessStatusCode)
                {
                    responseContent = await response.Content.ReadAsStringAsync();
                    // The HttpRequestException thrown here is forwarded with the status code, so
                    // rules can map 401, 404 or 500.
                    response.EnsureSuccessStatusCode();
                }
            }
            catch (Exception e)
            {
                var additionalInfo = GetDictionary(url, "DELETE");
                _communicationExceptionHandler.HandleException(e, response?.StatusCode, responseContent, additionalInfo);
            }
        }

        /// <summary>
        /// Returns the server's reply converted to the same type T as the data sent as JSON.
        /// </summary>
        public async Task<T> PostRequestAsync<T>(string relativeUrl, T data, Guid correlationId = default)
        {
            // Serialized before the try, so a serialization error propagates without passing
            // through the exception handler.
            var json = JsonConvert.SerializeObject(data);
            HttpResponseMessage response = null;
            string responseContent = string.Empty;
            string url = _urlBuilder.CreateUrl(relativeUrl);

            try
            {
                var content = CreateJsonContent(json);

                response = await Client.PostAsync(url, content, correlationId);

                if (!response.IsSuccessStatusCode)
                {
                    responseContent = await response.Content.ReadAsStringAsync();
                    response.EnsureSuccessStatusCode();
                }

                // On success the body has not been read yet, so it is read here and converted by
                // the base class's JsonToEntity.
                string responseContentJson = await response.Content.ReadAsStringAsync();

                return JsonToEntity<T>(responseContentJson);
            }
            catch (Exception e)
            {
                var additionalInfo = GetDictionary(url, "POST");
                _communicationExceptionHandler.HandleException(e, response?.StatusCode, responseContent, additionalInfo);
            }

            // Reached only if the handler returns instead of throwing.
            return default;
        }

        public Task<T> PostFileRequestAsync<T>(
            string relativeUrl,
            T data,
            string fileName,
            byte[] bytes,
            Guid correlationId = default)
        {
            // Both link collections are null, so the form holds only the json and file parts.
            return postFileRequestAsync(relativeUrl, data, fileName, bytes, null, null, correlationId);
        }

        public async Task<T> PostFileRequestAsync<T>(
            string relativeUrl,
            T data,
            string fileName,
            byte[] bytes,
            IEnumerable<BaseDocumentLink> documentLinks,
            Guid correlationId = default)
        {
            // Document links travel in a form part named "documentlinks".
            var response = await postFileRequestAsync(relativeUrl, data, fileName, bytes, null, documentLinks, correlationId);
            return response;
        }

        public async Task<T> PostFileRequestAsync<T>(
            string relativeUrl,
            T data,
            string fileName,
            byte[] bytes,
            IEnumerable<DocumentParentIdentifier> documentParentIdentifiers,
            Guid correlationId = default)
        {
            // Parent identifiers travel in a form part named "links".
            var response = await postFileRequestAsync(relativeUrl, data, fileName, bytes, documentParentIdentifiers, null, correlationId);
            return response;
        }

        public Task PostFileRequestAsync(
            string relativeUrl,
            string fileName,
            byte[] bytes,
            IProgress<UploadDataProgress> progressReporter = null,
            bool addGuidToName = true,
            Guid correlationId = default)
        {
            // The stream argument is null; the input type tells the worker to use the byte array.
            return postFileRequestAsync(
                relativeUrl,
                fileName,
                bytes,
                null,
                PostFileRequestInputType.Bytes,
                progressReporter,
                addGuidToName,
                correlationId);
        }

        public Task PostFileRequestAsync(
            string relativeUrl,
            string fileName,
            Stream stream,
            IProgress<UploadDataProgress> progressReporter = null,
            bool addGuidToName = true,
            Guid correlationId = default)
        {
            // The byte array is null; the input type tells the worker to wrap the stream.
            return postFileRequestAsync(
                relativeUrl,
                fileName,
                null,
                stream,
                PostFileRequestInputType.Stream,
                progressReporter,
                addGuidToName,
                correlationId);
        }

        private async Task postFileRequestAsync(
            string relativeUrl,
            string fileName,
            byte[] bytes,
            Stream stream,
            PostFileRequestInputType inputType,
            IProgress<UploadDataProgress> progressReporter,
            bool addGuidToName,
            Guid correlationId)
        {
            HttpResponseMessage response = null;
            string responseContent = string.Empty;
            string url = _urlBuilder.CreateUrl(relativeUrl);

            try
            {
                MultipartFormDataContent form = new MultipartFormDataContent();
                // Exactly one of bytes or stream is used, chosen by inputType and not by which
                // argument is null.
                HttpContent content = inputType == PostFileRequestInputType.Bytes
                    ? new ByteArrayContent(bytes)
                    : (HttpContent)new StreamContent(stream);

                content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
                {
                    FileName = addGuidToName ? $"{Guid.NewGuid()}.{fileName}" : fileName
                };
                form.Add(content);

                if (progressReporter != null)
                {
                    // Wraps the whole form so the callback sees bytes sent against the total; both
                    // are narrowed to int for UploadDataProgress, so sizes above int.MaxValue do
                    // not fit.
                    var progressableContent = new ProgressableContent(form, 4096, (sent, total) =>
                    {
                        var progress = new UploadDataProgress(fileName, (int)sent, (int)total);
                        progressReporter.Report(progress);
                    });
                    response = await Client.PostAsync(url, progressableContent, correlationId);
                }
                else
                {
                    response = await Client.PostAsync(url, form, correlationId);
                }

                // This upload reads no reply body on success.
                if (!response.IsSuccessStatusCode)
                {
                    responseContent = await response.Content.ReadAsStringAsync();
                    response.EnsureSuccessStatusCode();
                }
            }
            catch (Exception e)
            {
                var additionalInfo = GetDictionary(url, "POST");
                // The size comes from getFileSize so that a stream whose Length cannot be read
                // does not throw inside this catch.
                additionalInfo.SafeAdd("filename", fileName);
                additionalInfo.SafeAdd("filesize", getFileSize(inputType, bytes, stream));

                // The status code is null when the request itself failed, which the no-network
                // rule uses to recognise transport errors.
                _communicationExceptionHandler.HandleException(e, response?.StatusCode, responseContent, additionalInfo);
            }
        }

        /// <summary>
        /// Worker for the three generic overloads; the two collections map to the "links" and
        /// "documentlinks" parts.
        /// </summary>
        private async Task<T> postFileRequestAsync<T>(
            string relativeUrl,
            T data,
            string fileName,
            byte[] bytes,
            IEnumerable<DocumentParentIdentifier> documentParentIdentifiers,
            IEnumerable<BaseDocumentLink> documentLinks,
            Guid correlationId = default)
        {
            HttpResponseMessage response = null;
            string responseContent = string.Empty;
            string url = _urlBuilder.CreateUrl(relativeUrl);

            try
            {
                MultipartFormDataContent form = new MultipartFormDataContent();
                // The data object always goes first, as a form-data part named "json".
                string json = JsonConvert.SerializeObject(data);
                var content = CreateJsonContent(json);
                content.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data" /*Specific value to DB*/)
                {
                    Name = "json"
                };
                form.Add(content);

                // Optional parts are added only when their collection is non-null; an empty
                // collection still sends "[]".
                if (documentParentIdentifiers != null)
                {
                    json = JsonConvert.SerializeObject(documentParentIdentifiers);
                    content = CreateJsonContent(json);
                    content.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data" /*Specific value to DB*/)
                    {
                        Name = "links"
                    };
                    form.Add(content);
                }

                if (documentLinks != null)
                {
                    json = JsonConvert.SerializeObject(documentLinks);
                    content = CreateJsonContent(json);
                    content.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data" /*Specific value to DB*/)
                    {
                        Name = "documentlinks"
                    };
                    form.Add(content);
                }

                // The file part always gets a GUID-prefixed name and an octet-stream type; unlike
                // the byte and stream upload, there is no option to keep the plain name.
                var filecontent = new ByteArrayContent(bytes);
                filecontent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream" /*Specific value to DB*/);
                filecontent.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
                {
                    Name = "file",
                    FileName = $"{Guid.NewGuid()}.{fileName}"
                };
                form.Add(filecontent);

                response = await Client.PostAsync(url, form, correlationId);

                if (!response.IsSuccessStatusCode)
                {
                    responseContent = await response.Content.ReadAsStringAsync();
                    response.EnsureSuccessStatusCode();
                }

                string responseContentJson = await response.Content.ReadAsStringAsync();

                return JsonToEntity<T>(responseContentJson);
            }
            catch (Exception e)
            {
                var additionalInfo = GetDictionary(url, "POST");
                additionalInfo.SafeAdd("filename", fileName);
                additionalInfo.SafeAdd("filesize", bytes == null ? "null" : bytes.Length.ToString());

                _communicationExceptionHandler.HandleException(e, response?.StatusCode, responseContent, additionalInfo);
            }

            return default;
        }

        /// <summary>
        /// Returns the size as text for diagnostics and never throws: a stream that cannot report
        /// Length yields the exception type name plus "Thrown", for example
        /// "NotSupportedExceptionThrown".
        /// </summary>
        private static string getFileSize(PostFileRequestInputType inputType, byte[] bytes, Stream stream)
        {
            try
            {
                switch (inputType)
                {
                    case PostFileRequestInputType.Bytes:
                        return bytes != null ? bytes.Length.ToString() : "null";
                    case PostFileRequestInputType.Stream:
                        return stream != null ? stream.Length.ToString() : "null";
                    default:
                        return "UnknownInputType";
                }
            }
            catch (Exception e)
            {
                return e.GetType().Name + "Thrown";
            }
        }

        /// <summary>
        /// Tells the upload worker which of the byte array or stream arguments holds the payload.
        /// </summary>
        private enum PostFileRequestInputType
        {
            Bytes,
            Stream
        }
    }
}
