/*
 * Forwards the bus's connection-state and heartbeat-ack messages to the event aggregator, each as
 * a PubSubEvent of its message interface type.
 */
using EvbeRenQC.Common.Contracts.InstrumentEngine;
using MassTransit;
using Pegasus.Common.MessagingExtensions.MassTransit;
using Prism.Events;

namespace Pegasus.Client.Core.Messaging
{
    /// <summary>
    /// Receives the state of the connection to the instrument.
    /// </summary>
    public interface IConnectionStateClient : IMessageHandler<IConnectionStateChanged>, IMessageHandler<IPcServiceHeartbeatAck>
    {
    }

    public class ConnectionStateClient : MessagingClientBase, IConnectionStateClient
    {
        public ConnectionStateClient(IEventAggregator eventAggregator, IBus bus) : base(eventAggregator, bus)
        {
        }

        /// <summary>
        /// Subscribers get this message from PubSubEvent&lt;IConnectionStateChanged&gt;, not from a
        /// custom event class.
        /// </summary>
        public void Handle(IConnectionStateChanged message) => PublishEvent(message);

        /// <summary>
        /// Likewise published as PubSubEvent&lt;IPcServiceHeartbeatAck&gt;.
        /// </summary>
        public void Handle(IPcServiceHeartbeatAck message) => PublishEvent(message);
    }
}
