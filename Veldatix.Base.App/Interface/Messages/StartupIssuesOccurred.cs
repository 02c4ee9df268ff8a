/*
 * Prism event whose payload is a StartupIssue value passed to subscribers.
 */
using Veldatix.Base.App.Interface.Enums;
using Prism.Events;

namespace Veldatix.Base.App.Interface.Messages
{
    public class StartupIssuesOccurred : PubSubEvent<StartupIssue>
    {
    }
}
