/*
 * Stand-in for Prism's event aggregation (Microsoft.Practices.Prism.Events): one event object per
 * event type, whose handlers run on the publishing thread in the order they subscribed.
 */
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                EventBase existing;
                if (!events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    events.Add(typeof(TEventType), existing);
                }
                return (TEventType)existing;
            }
        }
    }

    public abstract class EventBase
    {
    }

    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<Action<TPayload>> handlers = new List<Action<TPayload>>();

        /// <summary>
        /// Keeps a strong reference to the handler and returns no token, unlike Prism, whose
        /// Subscribe by default holds only a weak reference and returns a SubscriptionToken.
        /// </summary>
        public void Subscribe(Action<TPayload> action)
        {
            lock (handlers)
            {
                handlers.Add(action);
            }
        }

        public virtual void Publish(TPayload payload)
        {
            Action<TPayload>[] current;
            lock (handlers)
            {
                current = handlers.ToArray();
            }
            foreach (var handler in current)
            {
                handler(payload);
            }
        }
    }
}
