using MassTransit;
using Prism.Events;

namespace Pegasus.Client.Core.Messaging
{
    /// <summary>
    /// Base of the clients of the PC service's engines: each message that a client receives from the
    /// bus is published on the event aggregator as a PubSubEvent of its type.
    /// </summary>
    public abstract class MessagingClientBase
    {
        protected MessagingClientBase(IEventAggregator eventAggregator, IBus bus)
        {
            EventAggregator = eventAggregator;
            Bus = bus;
        }

        protected IEventAggregator EventAggregator { get; }

        protected IBus Bus { get; }

        /// <summary>
        /// Publishes a received message on the event aggregator.
        /// </summary>
        protected void PublishEvent<TMessage>(TMessage message)
        {
            EventAggregator.GetEvent<PubSubEvent<TMessage>>().Publish(message);
        }
    }
}
