/*
 * Prism event type publishing a nullable Guid, so subscriber handlers must allow null.
 */
using System;
using Prism.Events;

namespace Veldatix.Torvalix.App.Interface.Messages
{
    public class ApplicationPosted : PubSubEvent<Guid?>
    {
    }
}
