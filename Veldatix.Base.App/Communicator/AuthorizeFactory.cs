/*
 * Wraps a URL string in IdentityModel's RequestUrl or AuthorizeResponse, so callers obtain both
 * through the IAuthorizeFactory interface.
 */
using Veldatix.Base.App.Interface.Other;
using IdentityModel.Client;

namespace Veldatix.Base.App.Communicator
{
    public class AuthorizeFactory : IAuthorizeFactory
    {
        public RequestUrl GetAuthorizeRequest(string url) => new RequestUrl(url);

        public AuthorizeResponse GetAuthorizeResponse(string url) => new AuthorizeResponse(url);
    }
}
