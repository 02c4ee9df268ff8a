/*
 * Prism event type whose payload is a Prism INavigationParameters collection.
 */
using Prism.Events;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.Interface.Messages
{
    public class VendorPicked : PubSubEvent<INavigationParameters>
    {
    }
}
