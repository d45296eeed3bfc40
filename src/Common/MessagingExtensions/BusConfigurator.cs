using System;
using MassTransit;
using MassTransit.RabbitMqTransport;

namespace Pegasus.Common.MessagingExtensions.MassTransit
{
    /// <summary>
    /// Creates the bus of the client.
    /// </summary>
    public static class BusConfigurator
    {
        /// <summary>
        /// Creates a RabbitMQ bus on rabbitmq://hostName/, unstarted.
        /// </summary>
        /// <param name="registration">Configures the bus, given the host address</param>
        /// <param name="hostName">Host name of the broker</param>
        /// <param name="hostConfigure">Configures the host, such as its credentials</param>
        public static IBusControl ConfigureBus(Action<IRabbitMqBusFactoryConfigurator, Uri> registration, string hostName,
            Action<IRabbitMqHostConfigurator> hostConfigure)
        {
            return Bus.Factory.CreateUsingRabbitMq(cfg =>
            {
                var hostAddress = new Uri("rabbitmq://" + hostName + "/");
                cfg.Host(hostAddress, hostConfigure);
                registration(cfg, hostAddress);
            });
        }
    }
}
