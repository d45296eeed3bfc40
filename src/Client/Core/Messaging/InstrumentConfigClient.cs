using EvbeRenQC.Common.Contracts.InstrumentEngine;
using MassTransit;
using Pegasus.Common.Contracts.Instrument.TransferObjects;
using Pegasus.Common.MessagingExtensions.MassTransit;
using Prism.Events;

namespace Pegasus.Client.Core.Messaging
{
    /// <summary>
    /// Asks for and receives the configuration of the instrument.
    /// </summary>
    public interface IInstrumentConfigClient : IMessageHandler<IInstrumentConfigEvent>
    {
        void StartGetInstrumentConfigCommand();
    }

    public class InstrumentConfigClient : MessagingClientBase, IInstrumentConfigClient
    {
        public InstrumentConfigClient(IEventAggregator eventAggregator, IBus bus) : base(eventAggregator, bus)
        {
        }

        public void Handle(IInstrumentConfigEvent message) => PublishEvent(message);

        /// <summary>
        /// Asks the instrument for its settings; they come back as an <see cref="IInstrumentConfigEvent"/>.
        /// </summary>
        public void StartGetInstrumentConfigCommand()
        {
            Bus.Publish(new InstrumentRequestTO { Request = InstrumentRequestTO.RequestType.InstrumentSetting });
        }
    }
}
