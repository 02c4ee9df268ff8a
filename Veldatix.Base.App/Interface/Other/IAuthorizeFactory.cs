/*
 * Builds an IdentityModel authorize request from a URL and reads an authorize response from one.
 */
using IdentityModel.Client;

namespace Veldatix.Base.App.Interface.Other
{
    public interface IAuthorizeFactory
    {
        RequestUrl GetAuthorizeRequest(string url);
        AuthorizeResponse GetAuthorizeResponse(string url);
    }
}
