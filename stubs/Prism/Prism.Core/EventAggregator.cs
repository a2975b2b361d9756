// Stand-in for the Prism library: the event aggregator, PubSubEvent<T>, ThreadOption and
// SubscriptionToken.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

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
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();
        // The UI thread's context when the aggregator is made there; UIThread subscribers are posted to it.
        private readonly SynchronizationContext synchronizationContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType { SynchronizationContext = synchronizationContext };
                    events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    public sealed class SubscriptionToken : IEquatable<SubscriptionToken>
    {
        private readonly Guid token = Guid.NewGuid();
        public bool Equals(SubscriptionToken other) => other != null && token == other.token;
        public override bool Equals(object obj) => Equals(obj as SubscriptionToken);
        public override int GetHashCode() => token.GetHashCode();
    }

    public abstract class EventBase
    {
        public SynchronizationContext SynchronizationContext { get; set; }

        protected class Subscription
        {
            public SubscriptionToken Token;
            /// <summary>
            /// The delegate is held as a strong reference until it is unsubscribed. Prism by
            /// default keeps only a weak reference to the subscriber unless told to keep it alive.
            /// </summary>
            public Delegate Action;
            public ThreadOption ThreadOption;
            public SynchronizationContext Context;
        }

        protected readonly List<Subscription> Subscriptions = new List<Subscription>();

        protected SubscriptionToken InternalSubscribe(Delegate action, ThreadOption threadOption)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            var subscription = new Subscription
            {
                Token = new SubscriptionToken(),
                Action = action,
                ThreadOption = threadOption,
                Context = SynchronizationContext ?? SynchronizationContext.Current
            };
            lock (Subscriptions) Subscriptions.Add(subscription);
            return subscription.Token;
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (Subscriptions) Subscriptions.RemoveAll(s => s.Token.Equals(token));
        }

        /// <summary>Removes one subscription of this delegate, so each Subscribe needs its own Unsubscribe.</summary>
        protected void InternalUnsubscribe(Delegate action)
        {
            lock (Subscriptions)
            {
                int index = Subscriptions.FindIndex(s => s.Action.Equals(action));
                if (index >= 0) Subscriptions.RemoveAt(index);
            }
        }

        protected void InternalPublish(Action<Delegate> invoke)
        {
            Subscription[] current;
            lock (Subscriptions) current = Subscriptions.ToArray();
            foreach (var subscription in current)
            {
                var action = subscription.Action;
                switch (subscription.ThreadOption)
                {
                    // With no captured context, a UIThread subscriber runs on the publishing
                    // thread here. Prism throws an InvalidOperationException when a UIThread
                    // subscription is made and the aggregator was not created on the UI thread.
                    case ThreadOption.UIThread when subscription.Context != null:
                        subscription.Context.Post(_ => invoke(action), null);
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => invoke(action));
                        break;
                    default:
                        invoke(action);
                        break;
                }
            }
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => InternalSubscribe(action, threadOption);

        public void Unsubscribe(Action<TPayload> subscriber) => InternalUnsubscribe(subscriber);

        public void Publish(TPayload payload) => InternalPublish(action => ((Action<TPayload>)action)(payload));
    }
}
