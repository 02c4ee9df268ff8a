// Stand-in for Prism (not the library): the event aggregator. Subscribers are held weakly unless
// keepSubscriberReferenceAlive is set, and are called on the publisher's thread, the UI thread
// (through Xamarin.Forms' Device) or a background thread, as they asked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType();
                    _events[typeof(TEventType)] = existing;
                }

                return (TEventType)existing;
            }
        }
    }

    public sealed class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
    {
        private readonly Guid _token = Guid.NewGuid();
        private Action<SubscriptionToken> _unsubscribeAction;

        public SubscriptionToken(Action<SubscriptionToken> unsubscribeAction)
        {
            _unsubscribeAction = unsubscribeAction;
        }

        public bool Equals(SubscriptionToken other) => other != null && _token == other._token;

        public override bool Equals(object obj) => Equals(obj as SubscriptionToken);

        public override int GetHashCode() => _token.GetHashCode();

        public void Dispose()
        {
            _unsubscribeAction?.Invoke(this);
            _unsubscribeAction = null;
        }
    }

    /// <summary>A delegate held strongly, or weakly through its target.</summary>
    internal sealed class DelegateReference
    {
        private readonly Delegate _delegate;
        private readonly WeakReference _target;
        private readonly MethodInfo _method;
        private readonly Type _delegateType;

        /// <summary>
        /// A null delegate fails here with NullReferenceException, where Prism throws
        /// ArgumentNullException.
        /// </summary>
        public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
        {
            if (keepReferenceAlive || @delegate.Target == null)
            {
                _delegate = @delegate;
                return;
            }

            _target = new WeakReference(@delegate.Target);
            _method = @delegate.GetMethodInfo();
            _delegateType = @delegate.GetType();
        }

        public Delegate Target
        {
            get
            {
                if (_delegate != null)
                {
                    return _delegate;
                }

                var target = _target.Target;
                return target == null ? null : _method.CreateDelegate(_delegateType, target);
            }
        }
    }

    internal sealed class Subscription
    {
        public Subscription(DelegateReference action, DelegateReference filter, ThreadOption threadOption)
        {
            Action = action;
            Filter = filter;
            ThreadOption = threadOption;
            Token = null;
        }

        public DelegateReference Action { get; }
        public DelegateReference Filter { get; }
        public ThreadOption ThreadOption { get; }
        public SubscriptionToken Token { get; set; }
    }

    public abstract class EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        internal SubscriptionToken InternalSubscribe(Subscription subscription)
        {
            subscription.Token = new SubscriptionToken(Unsubscribe);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }

            return subscription.Token;
        }

        internal void InternalPublish(params object[] arguments)
        {
            List<Subscription> subscriptions;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Action.Target == null);
                subscriptions = _subscriptions.ToList();
            }

            foreach (var subscription in subscriptions)
            {
                var action = subscription.Action.Target;
                var filter = subscription.Filter?.Target;
                // Filter and action run through DynamicInvoke, so an exception either throws
                // reaches the publisher wrapped in TargetInvocationException; Prism calls them
                // directly and lets the exception through unwrapped.
                if (action == null || (filter != null && !(bool)filter.DynamicInvoke(arguments)))
                {
                    continue;
                }

                switch (subscription.ThreadOption)
                {
                    case ThreadOption.UIThread:
                        Device.BeginInvokeOnMainThread(() => action.DynamicInvoke(arguments));
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => action.DynamicInvoke(arguments));
                        break;
                    default:
                        action.DynamicInvoke(arguments);
                        break;
                }
            }
        }

        internal void InternalUnsubscribe(Delegate action)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => Equals(s.Action.Target, action));
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Token.Equals(token));
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption = ThreadOption.PublisherThread,
            bool keepSubscriberReferenceAlive = false)
        {
            return InternalSubscribe(new Subscription(new DelegateReference(action, keepSubscriberReferenceAlive), null, threadOption));
        }

        public void Publish() => InternalPublish();

        public void Unsubscribe(Action subscriber) => InternalUnsubscribe(subscriber);
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption = ThreadOption.PublisherThread,
            bool keepSubscriberReferenceAlive = false, Predicate<TPayload> filter = null)
        {
            var filterReference = filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive);
            return InternalSubscribe(new Subscription(new DelegateReference(action, keepSubscriberReferenceAlive), filterReference, threadOption));
        }

        public void Publish(TPayload payload) => InternalPublish(payload);

        public void Unsubscribe(Action<TPayload> subscriber) => InternalUnsubscribe(subscriber);
    }
}
