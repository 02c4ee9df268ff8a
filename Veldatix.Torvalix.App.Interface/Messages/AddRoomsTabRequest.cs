/*
 * Prism event type with no payload; subscriber handlers take no arguments.
 */
using Prism.Events;

namespace Veldatix.Torvalix.App.Interface.Messages
{
    public class AddRoomsTabRequest : PubSubEvent
    {
    }
}
