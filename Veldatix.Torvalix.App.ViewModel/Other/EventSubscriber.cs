/*
 * Wraps a Prism event aggregator so callers can subscribe and unsubscribe by event type alone,
 * without holding the returned subscription tokens themselves. Each instance keeps at most one
 * token per event type, in one dictionary shared by the payload and payload-less overloads.
 * Subscribing records the token; unsubscribing looks it up, detaches it and drops the entry.
 */
using System;
using System.Collections.Generic;
using Prism.Events;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;

namespace Veldatix.Torvalix.App.ViewModel.Other
{
    public class EventSubscriber
        : IEventSubscriber
    {
        /// <summary>
        /// Keyed by the event class, so a second subscription to the same event type is ignored
        /// even when its action differs.
        /// </summary>
        private readonly Dictionary<Type, SubscriptionToken> _subscriptionTokens = new Dictionary<Type, SubscriptionToken>();
        private readonly IEventAggregator _eventAggregator;

        public EventSubscriber(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public virtual void SubscribeToEvent<TEvent, TPayload>(Action<TPayload> action)
            where TEvent : PubSubEvent<TPayload>, new()
        {
            // Already subscribed to this event type, so return early and keep the first action.
            if(_subscriptionTokens.TryGetValue(typeof(TEvent), out _)) return;
            var subscriptionToken = _eventAggregator.GetEvent<TEvent>().Subscribe(action);
            _subscriptionTokens.Add(typeof(TEvent), subscriptionToken);
        }

        public virtual void SubscribeToEvent<TEvent>(Action action)
            where TEvent : PubSubEvent, new()
        {
            if(_subscriptionTokens.TryGetValue(typeof(TEvent), out _)) return;
            var subscriptionToken = _eventAggregator.GetEvent<TEvent>().Subscribe(action);
            _subscriptionTokens.Add(typeof(TEvent), subscriptionToken);
        }

        public void UnsubscribeFromEvent<TEvent, TPayload>()
            where TEvent : PubSubEvent<TPayload>, new()
        {
            // With no recorded token there is nothing to detach, so unsubscribing twice, or before
            // subscribing, does nothing.
            if(!_subscriptionTokens.TryGetValue(typeof(TEvent), out var subscriptionToken)) return;
            _eventAggregator.GetEvent<TEvent>().Unsubscribe(subscriptionToken);
            _subscriptionTokens.Remove(typeof(TEvent));
        }

        public void UnsubscribeFromEvent<TEvent>()
            where TEvent : PubSubEvent, new()
        {
            if(!_subscriptionTokens.TryGetValue(typeof(TEvent), out var subscriptionToken)) return;
            _eventAggregator.GetEvent<TEvent>().Unsubscribe(subscriptionToken);
            _subscriptionTokens.Remove(typeof(TEvent));
        }
    }
}
