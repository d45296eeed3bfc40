using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using MassTransit;
using Pegasus.Client.Core.Infrastructure;
using Pegasus.Client.Core.Messaging;
using Pegasus.Common.Contracts.DataEngine;
using Pegasus.Common.Contracts.Instrument.TransferObjects;
using Pegasus.Common.MessagingExtensions.MassTransit;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using Unity;
using Xunit;

namespace Pegasus.Tests
{
    /// <summary>
    /// Joins the event aggregator, the clients and the main window's view model on a bus as the
    /// program does, and records what the client sends to the PC service.
    /// </summary>
    public sealed class ClientHarness : IDisposable
    {
        private readonly BlockingCollection<object> _sent = new BlockingCollection<object>();

        /// <param name="createBus">Creates the bus, given what configures its endpoints</param>
        public ClientHarness(Func<Action<IReceiveConfigurator>, IBusControl> createBus)
        {
            ConsumerConvention.Register<CustomConsumerConvention>();
            ConfigurationData.SerialNumber = "0000000000";
            ConfigurationData.FirmwareVersion = "---";

            Container.RegisterSingleton<IEventAggregator, EventAggregator>();
            Container.RegisterSingleton<IRegionManager, RegionManager>();
            Container.RegisterSingleton<IDialogService, DialogService>();
            Container.RegisterSingleton<IDataEngineClient, DataEngineClient>();
            Container.RegisterSingleton<IMeasureEngineClient, MeasureEngineClient>();
            Container.RegisterSingleton<IConnectionStateClient, ConnectionStateClient>();
            Container.RegisterSingleton<IInstrumentConfigClient, InstrumentConfigClient>();
            Container.RegisterSingleton<ISignatureEngineClient, SignatureEngineClient>();
            Bus = createBus(ConfigureEndpoints);
            Container.RegisterInstance<IBus>(Bus);
            Bus.Start(TimeSpan.FromSeconds(30));
            ViewModel = Container.Resolve<MainWindowViewModel>();
        }

        public IUnityContainer Container { get; } = new UnityContainer();

        public IBusControl Bus { get; }

        public MainWindowViewModel ViewModel { get; }

        public IEventAggregator Events => Container.Resolve<IEventAggregator>();

        /// <summary>
        /// The client's endpoint as App.ConfigureBus configures it, and the PC service's in its place.
        /// </summary>
        private void ConfigureEndpoints(IReceiveConfigurator cfg)
        {
            cfg.ReceiveEndpoint("pegasusclient", e =>
            {
                e.UseLogIncomingMessage();
                e.Consumer(typeof(DataEngineClient), t => Container.Resolve<IDataEngineClient>());
                e.Consumer(typeof(MeasureEngineClient), t => Container.Resolve<IMeasureEngineClient>());
                e.Consumer(typeof(ConnectionStateClient), t => Container.Resolve<IConnectionStateClient>());
                e.Consumer(typeof(InstrumentConfigClient), t => Container.Resolve<IInstrumentConfigClient>());
                e.Consumer(typeof(SignatureEngineClient), t => Container.Resolve<ISignatureEngineClient>());
            });
            cfg.ReceiveEndpoint("pegasus-pc-service", e =>
            {
                e.Handler<InstrumentRequestTO>(Record);
                e.Handler<ExperimentSetupData>(Record);
            });
        }

        private Task Record<T>(ConsumeContext<T> context) where T : class
        {
            _sent.Add(context.Message);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Publishes a message as the PC service does, and waits until the clients have handed it on
        /// to the event aggregator's subscribers.
        /// </summary>
        public void Deliver<T>(object values) where T : class
        {
            var delivered = new ManualResetEventSlim();
            Events.GetEvent<PubSubEvent<T>>().Subscribe(message => delivered.Set());
            Bus.Publish<T>(values).Wait();
            Assert.True(delivered.Wait(TimeSpan.FromSeconds(10)), typeof(T).Name + " was not delivered");
        }

        /// <summary>
        /// The next message that the client sent to the PC service.
        /// </summary>
        public T NextSent<T>()
        {
            Assert.True(_sent.TryTake(out object message, TimeSpan.FromSeconds(10)), "nothing was sent");
            return Assert.IsType<T>(message);
        }

        public void AssertNothingSent()
        {
            Assert.False(_sent.TryTake(out object message, TimeSpan.FromSeconds(1)), "something was sent");
        }

        public void Dispose()
        {
            Bus.Stop();
        }
    }
}
