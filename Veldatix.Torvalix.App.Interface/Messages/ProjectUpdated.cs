/*
 * Prism event type with no payload, so subscribers receive only the signal.
 */
using Prism.Events;

namespace Veldatix.Torvalix.App.Interface.Messages
{
    public class ProjectUpdated : PubSubEvent
    {
    }
}
