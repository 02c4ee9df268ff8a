/*
 * Prism event with no payload, used only as a signal to subscribers.
 */
using Prism.Events;

namespace Veldatix.Base.App.Interface.Messages
{
    public class PhotoCompleted : PubSubEvent
    {
    }
}
