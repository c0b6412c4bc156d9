/*
 * Stand-in for the MVVM framework's message aggregator (TimePunch.Metro.Wpf.EventAggregation): a
 * subscriber receives every published message whose type it handles through IHandleMessage<T>.
 */
using System.Collections.Generic;
using System.Linq;

namespace TimePunch.Metro.Wpf.EventAggregation
{
    public interface IHandleMessage<TMessage>
    {
        void Handle(TMessage message);
    }

    public interface IEventAggregator
    {
        void Subscribe(object subscriber);

        void PublishMessage<TMessage>(TMessage message);
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly List<object> subscribers = new List<object>();

        public void Subscribe(object subscriber)
        {
            lock (subscribers)
            {
                subscribers.Add(subscriber);
            }
        }

        public void PublishMessage<TMessage>(TMessage message)
        {
            List<IHandleMessage<TMessage>> handlers;
            lock (subscribers)
            {
                handlers = subscribers.OfType<IHandleMessage<TMessage>>().ToList();
            }
            handlers.ForEach(h => h.Handle(message));
        }
    }
}
