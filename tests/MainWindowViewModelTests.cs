/*
 * Tests the main window's view model and the bus clients together through ClientHarness. Each test
 * builds a fresh harness on an in-memory bus and drives it in one of two ways: by publishing
 * messages as the PC service would, or by publishing directly on the event aggregator. It then
 * checks the static ConfigurationData, the view model's properties, or what the harness recorded
 * at the PC service endpoint. ConfigurationData outlives each harness, so tests set the values
 * they depend on, such as UseCuvette, before delivering, while the harness constructor resets
 * SerialNumber and FirmwareVersion.
 */
using System.Collections.Generic;
using EvbeRenQC.Common.Contracts.InstrumentEngine;
using MassTransit;
using Pegasus.Client.Core.CommonUI.Dialogs;
using Pegasus.Client.Core.Infrastructure;
using Pegasus.Client.Core.Infrastructure.Commands;
using Pegasus.Client.Core.Infrastructure.Events;
using Pegasus.Client.Core.Resources.Localization;
using Pegasus.Client.Modules.AppBase;
using Pegasus.Common.Contracts.DataEngine;
using Pegasus.Common.Contracts.Instrument;
using Pegasus.Common.Contracts.Instrument.TransferObjects;
using Pegasus.Common.Contracts.MeasureEngine;
using Prism.Events;
using Prism.Regions;
using Unity;
using Xunit;

namespace Pegasus.Tests
{
    public class MainWindowViewModelTests
    {
        /// <summary>
        /// An empty IMeasureView whose presence as the active view in ContentRegion is what makes
        /// the view model refuse to close.
        /// </summary>
        private class MeasureView : IMeasureView
        {
        }

        /// <summary>
        /// A bare subclass, so the popup test has a dialog instance to publish and compare by
        /// reference.
        /// </summary>
        private class Dialog : CustomDialogViewModelBase
        {
        }

        private static ClientHarness CreateClient()
        {
            // Passes the harness's endpoint configuration straight into an in-memory bus, so no
            // broker is needed; Dispose at the end of each using block stops this bus.
            return new ClientHarness(configure => Bus.Factory.CreateUsingInMemory(cfg => configure(cfg)));
        }

        /// <summary>
        /// Builds the values for an IInstrumentConfigEvent as an anonymous object whose Config
        /// property MassTransit maps onto the message interface. LastAction is set to
        /// InstrumentSetting because InstrumentSettingsConfigIsAppliedOnce expects a config that
        /// sets only SerialNumber to be ignored.
        /// </summary>
        internal static object InstrumentSettings(string serialNumber, bool cuvetteOption = false)
        {
            return new
            {
                Config = new InstrumentConfig
                {
                    LastAction = InstrumentRequestTO.RequestType.InstrumentSetting,
                    SerialNumber = serialNumber,
                    FirmwareVersion = "2.1",
                    CuvetteOption = cuvetteOption,
                    HeaterPresent = true,
                    StirrerPresent = true,
                    MaxWavelength = 850,
                    MinWavelength = 190,
                    ModelNumber = "PG-1"
                }
            };
        }

        [Fact]
        public void HeartbeatAsksForTheConfigUntilOneIsIn()
        {
            using (var client = CreateClient())
            {
                // With no instrument connected, the heartbeat must not ask for anything;
                // AssertNothingSent waits one second for a message to reach the PC service
                // endpoint.
                client.Deliver<IPcServiceHeartbeatAck>(new { IsInstrumentConnected = false });
                client.AssertNothingSent();

                client.Deliver<IPcServiceHeartbeatAck>(new { IsInstrumentConnected = true });
                // Once the instrument is connected and no config has been applied, the client
                // requests the instrument settings.
                Assert.Equal(InstrumentRequestTO.RequestType.InstrumentSetting, client.NextSent<InstrumentRequestTO>().Request);

                // Applying the config sends an ExperimentSetupData query, which is taken off the
                // record here so it is not mistaken for a reply to the next heartbeat.
                client.Deliver<IInstrumentConfigEvent>(InstrumentSettings("SN-1"));
                client.NextSent<ExperimentSetupData>();
                client.Deliver<IPcServiceHeartbeatAck>(new { IsInstrumentConnected = true });
                // With a config applied, a connected heartbeat no longer asks for settings.
                client.AssertNothingSent();
            }
        }

        [Fact]
        public void InstrumentSettingsConfigIsAppliedOnce()
        {
            using (var client = CreateClient())
            {
                var serialNumberChanges = new List<bool>();
                // Subscribed before any config arrives, so every ISerialNumberChanged raised in
                // this test is recorded, in order.
                client.Events.GetEvent<PubSubEvent<ISerialNumberChanged>>().Subscribe(e => serialNumberChanges.Add(e.IsChanged));
                // Set true so the later assertion shows the applied config turning UseCuvette off
                // when the instrument reports no cuvette option.
                ConfigurationData.UseCuvette = true;

                // A config that sets only SerialNumber, leaving LastAction at its default, is
                // ignored, so the serial number stays at the value the harness constructor set.
                client.Deliver<IInstrumentConfigEvent>(new { Config = new InstrumentConfig { SerialNumber = "SN-0" } });
                Assert.Equal("0000000000", ConfigurationData.SerialNumber);

                client.Deliver<IInstrumentConfigEvent>(InstrumentSettings("SN-2"));
                Assert.Equal("SN-2", ConfigurationData.SerialNumber);
                Assert.Equal("2.1", ConfigurationData.FirmwareVersion);
                Assert.Equal("PG-1", ConfigurationData.ModelNumber);
                Assert.Equal(850, ConfigurationData.MaxWavelength);
                Assert.Equal(190, ConfigurationData.MinWavelength);
                Assert.True(ConfigurationData.HeaterPresent && ConfigurationData.StirrerPresent);
                Assert.False(ConfigurationData.CuvetteOption);
                Assert.False(ConfigurationData.UseCuvette);
                // Exactly one change event, with IsChanged true, for the move from the harness
                // default to SN-2.
                Assert.Equal(new[] { true }, serialNumberChanges);
                // The setup query sent after applying the config carries the serial number in
                // AppType.
                Assert.Equal("SN-2", client.NextSent<ExperimentSetupData>().AppType);

                // A second settings config is neither applied nor followed by another query while
                // the first one is in force.
                client.Deliver<IInstrumentConfigEvent>(InstrumentSettings("SN-3"));
                Assert.Equal("SN-2", ConfigurationData.SerialNumber);
                client.AssertNothingSent();
            }
        }

        [Fact]
        public void DisconnectResetsTheInstrumentAndLetsTheNextConfigApply()
        {
            using (var client = CreateClient())
            {
                // Brings the client to the applied state first; the subscription comes afterwards,
                // so only changes caused by the connection events are recorded.
                client.Deliver<IInstrumentConfigEvent>(InstrumentSettings("SN-4"));
                client.NextSent<ExperimentSetupData>();
                var serialNumberChanges = new List<bool>();
                client.Events.GetEvent<PubSubEvent<ISerialNumberChanged>>().Subscribe(e => serialNumberChanges.Add(e.IsChanged));

                // A connected state change leaves the applied config in place.
                client.Deliver<IConnectionStateChanged>(new { NewState = new ConnectionState { IsInstrumentConnected = true } });
                Assert.Equal("SN-4", ConfigurationData.SerialNumber);

                // A disconnect restores the serial number and firmware version the harness started
                // with, and raises a single ISerialNumberChanged with IsChanged true.
                client.Deliver<IConnectionStateChanged>(new { NewState = new ConnectionState { IsInstrumentConnected = false } });
                Assert.Equal("0000000000", ConfigurationData.SerialNumber);
                Assert.Equal("---", ConfigurationData.FirmwareVersion);
                Assert.Equal(new[] { true }, serialNumberChanges);

                // After the reset, a new settings config applies again; because SN-5 reports a
                // cuvette option, the UseCuvette value set here survives.
                ConfigurationData.UseCuvette = true;
                client.Deliver<IInstrumentConfigEvent>(InstrumentSettings("SN-5", cuvetteOption: true));
                Assert.Equal("SN-5", ConfigurationData.SerialNumber);
                Assert.True(ConfigurationData.UseCuvette);
            }
        }

        [Fact]
        public void ExperimentSetupReturnFillsTheConfiguration()
        {
            using (var client = CreateClient())
            {
                // Starts from false so the first delivery visibly turns UseCuvette on from the
                // returned settings.
                ConfigurationData.UseCuvette = false;
                client.Deliver<IExperimentSetupQueryReturnEvent>(new
                {
                    SetupData = new ExperimentSetupData { Settings = new Dictionary<string, object> { ["UseCuvette"] = true } }
                });
                Assert.True(ConfigurationData.UseCuvette);

                // A return without SetupData, and one whose settings lack UseCuvette, must both
                // still reach the aggregator and leave UseCuvette unchanged.
                client.Deliver<IExperimentSetupQueryReturnEvent>(new { });
                client.Deliver<IExperimentSetupQueryReturnEvent>(new
                {
                    SetupData = new ExperimentSetupData { Settings = new Dictionary<string, object>() }
                });
                Assert.True(ConfigurationData.UseCuvette);
            }
        }

        [Fact]
        public void TitleAndLogoFollowTheApplication()
        {
            using (var client = CreateClient())
            {
                // Published straight on the aggregator rather than over the bus, so the assertions
                // that follow rely on the subscribers having run before Publish returns.
                var applicationChange = client.Events.GetEvent<ApplicationChangeEvent>();

                applicationChange.Publish(ApplicationViewName.UVVis);
                Assert.True(client.ViewModel.ShowTitleProductLogo);
                Assert.Equal(Strings.AppNameUVVis, client.ViewModel.Title);

                // Home hides the product logo and empties the title.
                applicationChange.Publish(ApplicationViewName.Home);
                Assert.False(client.ViewModel.ShowTitleProductLogo);
                Assert.Equal("", client.ViewModel.Title);
            }
        }

        [Fact]
        public void PopupLayerShowsTheRequestedDialogUntilClosed()
        {
            using (var client = CreateClient())
            {
                // The view model is expected to expose this same instance as PopupLayer.
                var dialog = new Dialog();

                client.Events.GetEvent<PopupLayerRequestEvent>().Publish(dialog);
                Assert.Same(dialog, client.ViewModel.PopupLayer);
                Assert.True(client.ViewModel.ShowPopupLayer);

                // Closing with a result hides the layer; the test does not check whether
                // PopupLayer is cleared.
                client.Events.GetEvent<PopupLayerCloseEvent>().Publish("OK");
                Assert.False(client.ViewModel.ShowPopupLayer);
            }
        }

        [Fact]
        public void LCStateFollowsTheMeasureEngine()
        {
            using (var client = CreateClient())
            {
                // IsLCOnHomePage mirrors IsAtHomePage from each ILCStateChangedEvent, in both
                // directions.
                client.Deliver<ILCStateChangedEvent>(new { IsAtHomePage = true });
                Assert.True(ConfigurationData.IsLCOnHomePage);

                client.Deliver<ILCStateChangedEvent>(new { IsAtHomePage = false });
                Assert.False(ConfigurationData.IsLCOnHomePage);
            }
        }

        [Fact]
        public void CloseIsRefusedWhileAMeasureViewIsActive()
        {
            using (var client = CreateClient())
            {
                var regionManager = client.Container.Resolve<IRegionManager>();
                // With no ContentRegion registered yet, closing is allowed.
                Assert.True(client.ViewModel.CanClose());

                // The region is registered by hand with a show action that does nothing, because
                // the attached RegionName property would need a ContentControl and the running
                // PrismApplication.
                regionManager.Regions.Add(new Region("ContentRegion", view => { }));
                // Region.Add clears the active views before adding, so the region holds only this
                // plain object, which does not block closing.
                regionManager.AddToRegion("ContentRegion", new object());
                Assert.True(client.ViewModel.CanClose());
                // ExitCommand is a static composite command, and the test expects its answer to
                // follow CanClose.
                Assert.True(CompositeCommands.ExitCommand.CanExecute(null));

                // This replaces the plain object; with a measure view active, both CanClose and
                // ExitCommand refuse.
                regionManager.AddToRegion("ContentRegion", new MeasureView());
                Assert.False(client.ViewModel.CanClose());
                Assert.False(CompositeCommands.ExitCommand.CanExecute(null));
            }
        }
    }
}
