/*
 * Builds absolute request URLs from the configured proxy address and a relative path, inserting
 * the "api/v1/" prefix when the path does not already start with "api/v".
 */
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;

namespace Veldatix.Base.App.Communicator
{
    public class UrlBuilder : IUrlBuilder
    {
        private readonly IAppConfigRepository _appConfigRepository;

        public UrlBuilder(IAppConfigRepository appConfigRepository)
        {
            _appConfigRepository = appConfigRepository;
        }

        protected virtual string DefaultUrlPrefix => "api/v1/";

        private string baseUrl => _appConfigRepository.Get(false).ProxyUrl;

        public string CreateUrl(string relativeUrl)
        {
            if (!relativeUrl.StartsWith("api/v"))
            {
                relativeUrl = DefaultUrlPrefix + relativeUrl;
            }

            // No separator is inserted, so ProxyUrl must end with one; it is read from
            // configuration on every call.
            return  baseUrl + relativeUrl;
        }
    }
}
