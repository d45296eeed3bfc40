/*
 * Forwards each display-state message from the bus to the event aggregator as a
 * PubSubEvent<ILCStateChangedEvent>.
 */
using MassTransit;
using Pegasus.Common.Contracts.MeasureEngine;
using Pegasus.Common.MessagingExtensions.MassTransit;
using Prism.Events;

namespace Pegasus.Client.Core.Messaging
{
    /// <summary>
    /// Receives the state of the measure engine.
    /// </summary>
    public interface IMeasureEngineClient : IMessageHandler<ILCStateChangedEvent>
    {
    }

    public class MeasureEngineClient : MessagingClientBase, IMeasureEngineClient
    {
        public MeasureEngineClient(IEventAggregator eventAggregator, IBus bus) : base(eventAggregator, bus)
        {
        }

        /// <summary>
        /// Reached through IMessageHandler&lt;ILCStateChangedEvent&gt;, the interface that the
        /// custom consumer convention looks for.
        /// </summary>
        public void Handle(ILCStateChangedEvent message) => PublishEvent(message);
    }
}
