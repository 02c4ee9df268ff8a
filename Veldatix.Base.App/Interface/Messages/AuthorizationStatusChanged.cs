/*
 * Prism event whose payload is an optional HttpStatusCode, which may be null.
 */
using Prism.Events;
using System.Net;

namespace Veldatix.Base.App.Interface.Messages
{
    public class AuthorizationStatusChanged : PubSubEvent<HttpStatusCode?>
    {
    }
}
