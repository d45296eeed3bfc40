/*
 * Runs the same harness against a RabbitMQ broker on localhost instead of the in-memory bus. It
 * checks that a settings config published through the broker is applied and that the setup query
 * goes back out.
 */
using EvbeRenQC.Common.Contracts.InstrumentEngine;
using Pegasus.Client.Core.Infrastructure;
using Pegasus.Common.Constants;
using Pegasus.Common.Contracts.DataEngine;
using Pegasus.Common.MessagingExtensions.MassTransit;
using Pegasus.Common.Utilities;
using Xunit;

namespace Pegasus.Tests
{
    /// <summary>
    /// Runs against the local RabbitMQ broker, as the user pegasususer whose password the password
    /// store holds.
    /// </summary>
    public class RabbitMqBusTests
    {
        [Fact]
        public void InstrumentConfigFromTheBrokerReachesTheViewModelAndTheSetupQueryGoesOut()
        {
            using (var client = new ClientHarness(configure => BusConfigurator.ConfigureBus((cfg, host) => configure(cfg), "localhost", r =>
            {
                r.Username("pegasususer");
                // The password client is disposed as soon as the password has been read and
                // decrypted for the credentials.
                using (var service = new PasswordManagementClient.PasswordManagementClient())
                {
                    r.Password(MqConstants.Password("localhost", service).Decrypt());
                }
            })))
            {
                client.Deliver<IInstrumentConfigEvent>(MainWindowViewModelTests.InstrumentSettings("SN-MQ"));

                Assert.Equal("SN-MQ", ConfigurationData.SerialNumber);
                // AppType of the outgoing query carries the serial number just applied.
                Assert.Equal("SN-MQ", client.NextSent<ExperimentSetupData>().AppType);
            }
        }
    }
}
