/*
 * Reads from relative URLs in three ways: a GET returning a T, a streamed read tied to an
 * IFileDownload returning a T, or raw bytes. Each request takes an optional correlation id.
 */
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.Shared;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Communicators
{
    public interface IReadCommunicator
    {
        Task<T> GetRequestAsync<T>(string relativeUrl, CancellationToken cancellationToken = new CancellationToken(), Guid correlationId = default(Guid));

        Task<T> GetRequestStreamAsync<T>(string relativeUrl, IFileDownload fileDownload, Guid correlationId = default(Guid));

        Task<byte[]> GetRequestStreamAsBinaryAsync(string relativeUrl, IFileDownload fileDownload, Guid correlationId = default(Guid));
    }
}
