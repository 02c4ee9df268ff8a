/*
 * Declares subscribe and unsubscribe methods for Prism pub-sub events, with and without a payload.
 * An unsubscribe call names only the event type, not the handler.
 */
using System;
using Prism.Events;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.Other
{
    public interface IEventSubscriber
    {
        void SubscribeToEvent<TEvent, TPayload>(Action<TPayload> action)
            where TEvent : PubSubEvent<TPayload>, new();
        
        void SubscribeToEvent<TEvent>(Action action)
            where TEvent : PubSubEvent, new();
        
        void UnsubscribeFromEvent<TEvent, TPayload>()
            where TEvent : PubSubEvent<TPayload>, new();

        void UnsubscribeFromEvent<TEvent>()
            where TEvent : PubSubEvent, new();
    }
}
