/*
 * Makes a new subscription replace any earlier one for the same event type. Each SubscribeToEvent
 * override first calls UnsubscribeFromEvent for that event (and payload) type, then delegates to
 * the base subscription.
 */
using System;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Prism.Events;

namespace Veldatix.Torvalix.App.ViewModel.Other
{
    public class SingleEventSubscriber : EventSubscriber, ISingleEventSubscriber
    {
        /// <summary>
        /// Held across the unsubscribe and subscribe pair so that concurrent calls cannot
        /// interleave between the two steps.
        /// </summary>
        private readonly Object _lock = new object();

        public SingleEventSubscriber(IEventAggregator eventAggregator) : base(eventAggregator)
        {

        }

        public override void SubscribeToEvent<TEvent, TPayload>(Action<TPayload> action)
        {
            lock (_lock)
            {
                this.UnsubscribeFromEvent<TEvent, TPayload>();
                base.SubscribeToEvent<TEvent, TPayload>(action);
            }
        }

        public override void SubscribeToEvent<TEvent>(Action action)
        {
            lock (_lock)
            {
                this.UnsubscribeFromEvent<TEvent>();
                base.SubscribeToEvent<TEvent>(action);
            }
        }
    }
}
