/*
 * Android variant of the shared HTTP handler factory. It passes its configuration repository,
 * preferences and lazily created event logger to the base class, and it supplies the native
 * handler.
 */
using System;
using System.Net.Http;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Service.Other;
using Xamarin.Android.Net;
using Xamarin.Essentials.Interfaces;

namespace Veldatix.Base.App.Droid.Services
{
    public class HttpClientHandlerFactory : HttpClientHandlerFactoryBase
    {
        public HttpClientHandlerFactory(IAppConfigRepository appConfigRepository, IPreferences preferences, Lazy<ILocalEventLogger> eventLogger)
            : base(appConfigRepository, preferences, eventLogger)
        {
        }

        /// <summary>
        /// Returns a new AndroidClientHandler on each call, and nothing is cached here.
        /// </summary>
        protected override HttpMessageHandler GetNativeHttpClientHandler()
        {
            return new AndroidClientHandler();
        }
    }
}
