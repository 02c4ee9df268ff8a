/*
 * Builds an HTTP handler pipeline, either plain or bound to a given correlation id.
 */
using System;
using System.Net.Http;

namespace Veldatix.Base.App.Interface.Other
{
    public interface IHttpClientHandlerFactory
    {
        HttpMessageHandler GetHandlerPipeline();

        HttpMessageHandler GetCorrelatedHandlerPipeline(Guid correlationId);
    }
}
