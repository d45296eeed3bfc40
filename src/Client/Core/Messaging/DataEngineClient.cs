using MassTransit;
using Pegasus.Common.Contracts.DataEngine;
using Pegasus.Common.MessagingExtensions.MassTransit;
using Prism.Events;

namespace Pegasus.Client.Core.Messaging
{
    /// <summary>
    /// Queries the data engine for experiment setups and receives its answers.
    /// </summary>
    public interface IDataEngineClient : IMessageHandler<IExperimentSetupQueryReturnEvent>
    {
        void QueryExperimentSetup(ExperimentSetupData data);
    }

    public class DataEngineClient : MessagingClientBase, IDataEngineClient
    {
        public DataEngineClient(IEventAggregator eventAggregator, IBus bus) : base(eventAggregator, bus)
        {
        }

        public void Handle(IExperimentSetupQueryReturnEvent message) => PublishEvent(message);

        /// <summary>
        /// Queries the experiment setup; the answer comes back as an <see cref="IExperimentSetupQueryReturnEvent"/>.
        /// </summary>
        public void QueryExperimentSetup(ExperimentSetupData data)
        {
            Bus.Publish(data);
        }
    }
}
