/*
 * HTTP wrapper with POST, PUT, DELETE and GET, each available with or without a cancellation
 * token, and every call carries a correlation id. It returns the raw HttpResponseMessage, so
 * checking the status and disposing the message fall to the caller.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Other
{
    public interface IHttpClient
    {
        Task<HttpResponseMessage> PostAsync(string url, HttpContent httpContent, System.Guid correlationId);

        Task<HttpResponseMessage> PostAsync(string url, HttpContent httpContent, CancellationToken cancellationToken, System.Guid correlationId);

        Task<HttpResponseMessage> PutAsync(string url, HttpContent httpContent, System.Guid correlationId);

        Task<HttpResponseMessage> PutAsync(string url, HttpContent httpContent, CancellationToken cancellationToken, System.Guid correlationId);

        Task<HttpResponseMessage> DeleteAsync(string url, System.Guid correlationId);

        Task<HttpResponseMessage> DeleteAsync(string url, CancellationToken cancellationToken, System.Guid correlationId);

        Task<HttpResponseMessage> GetAsync(string url, System.Guid correlationId);

        Task<HttpResponseMessage> GetAsync(string url, CancellationToken cancellationToken, System.Guid correlationId);
    }
}
