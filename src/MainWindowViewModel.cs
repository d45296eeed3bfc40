/*
 * Keeps the main window's state in step with instrument and navigation events received through the
 * Prism event aggregator. The constructor subscribes each handler. Heartbeat acknowledgements
 * request the instrument configuration while ConfigurationData.SerialNumber holds "0000000000". An
 * accepted instrument-setting config fills ConfigurationData, announces a serial number change and
 * queries the experiment setup, and the setup reply initializes ConfigurationData from its
 * settings. A disconnect puts the serial number back to "0000000000" and clears _isBenchConfigGot
 * so the cycle can run again, while the remaining handlers drive the title, logo, popup layer and
 * close command the window binds to.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Pegasus.Client.Core.CommonUI;
using Pegasus.Client.Core.CommonUI.Dialogs;
using Pegasus.Client.Core.Infrastructure;
using Pegasus.Client.Core.Infrastructure.Commands;
using Pegasus.Client.Core.Infrastructure.Events;
using Pegasus.Client.Core.Messaging;
using Pegasus.Client.Core.Resources;
using Pegasus.Client.Core.Resources.Localization;
using Pegasus.Client.Modules.AppBase;
using Pegasus.Common.Contracts.DataEngine;
using Pegasus.Common.Contracts.Instrument.TransferObjects;
using EvbeRenQC.Common.Contracts.InstrumentEngine;
using Pegasus.Common.Contracts.MeasureEngine;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Serilog;

// ReSharper disable once CheckNamespace
namespace Pegasus
{
    /// <summary>
    /// MainWindowViewModel
    /// </summary>
    public class MainWindowViewModel : BindableBase
    {
        #region data members

        private readonly IEventAggregator _eventAggregator;
        private readonly IDataEngineClient _dataEngineClient;
        private readonly IInstrumentConfigClient _instrumentConfigClient;
        private readonly IRegionManager _regionManager;

        /// <summary>
        /// Set once an instrument-setting config has been applied; while it is true,
        /// OnGetInstrumentConfig ignores further config messages, and only a disconnect in
        /// HandleConnectionStateChanged clears it.
        /// </summary>
        private bool _isBenchConfigGot = false;

        /// <summary>
        /// Prism.Services.Dialogs.IDialogService retrieve from Container
        /// </summary>
        /// 
        private IDialogService _dialogService;

        /// <summary>
        /// Title of Window
        /// </summary>
        private string _title = "";

        /// <summary>
        /// Username logged in
        /// </summary>
        private string _username = "junk";

        public DelegateCommand CloseCommand { get; private set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor to handle Dependency Injection(DI)
        /// </summary>
        /// <param name="eventAggregator"></param>
        /// <param name="dialogService">Prism.Services.Dialogs.IDialogService</param>
        /// <param name="regionManager">Prism.Regions.IRegionManager</param>
        public MainWindowViewModel(IEventAggregator eventAggregator, IInstrumentConfigClient instrumentConfigClient,
            IDataEngineClient dataEngineClient, IDialogService dialogService, IRegionManager regionManager)
        {
            // The injected services are kept in fields because the event handlers subscribed below
            // use them after the constructor has returned.
            _eventAggregator = eventAggregator;
            _dataEngineClient = dataEngineClient;
            _instrumentConfigClient = instrumentConfigClient;
            _dialogService = dialogService;
            _regionManager = regionManager;

            //Subscribe EventAggregator
            _eventAggregator.GetEvent<PubSubEvent<IPcServiceHeartbeatAck>>().Subscribe(OnHandlePcServiceHeartbeatAck);

            _eventAggregator.GetEvent<PubSubEvent<IInstrumentConfigEvent>>().Subscribe(OnGetInstrumentConfig);

            _eventAggregator.GetEvent<PubSubEvent<IExperimentSetupQueryReturnEvent>>().Subscribe(OnExperimentSetupQueryReturn);
            _eventAggregator.GetEvent<PopupLayerRequestEvent>().Subscribe(OnHandlePopupLayerRequest);

            _eventAggregator.GetEvent<PopupLayerCloseEvent>().Subscribe(OnHandlePopupLayerClose);
            _eventAggregator.GetEvent<ApplicationChangeEvent>().Subscribe(OnApplicationChange);

            _eventAggregator.GetEvent<PubSubEvent<ILCStateChangedEvent>>().Subscribe(OnHandleStateChanged);

            _eventAggregator.GetEvent<PubSubEvent<IConnectionStateChanged>>().Subscribe(HandleConnectionStateChanged);

            // Bind Close Command to Button
            CloseCommand = new DelegateCommand(ExecuteClose, CanClose);
            // Registering CloseCommand with the shared ExitCommand lets that command include this
            // view model's close behaviour.
            CompositeCommands.ExitCommand.RegisterCommand(CloseCommand);
            // Replaces the field's initial value with the current Windows account name, going
            // through the property setter so bindings are notified.
            Username = Environment.UserName;
        }

        private void HandleConnectionStateChanged(IConnectionStateChanged stateChanged)
        {
            // Only a change to disconnected is handled here; a connected state leaves the
            // configuration alone, and the heartbeat handler is what asks for the config.
            if (stateChanged.NewState.IsInstrumentConnected == false)
            {
                // We are disconnect from instrument, so it goes to demo mode now, reset SerialNumber to 0
                ConfigurationData.SerialNumber = "0000000000";
                ConfigurationData.FirmwareVersion = "---";
                // Clearing the flag lets the next instrument-setting config be applied after
                // reconnection, and with the serial number back at "0000000000" the heartbeat acks
                // will request that config again.
                _isBenchConfigGot = false;

                // NanoDopOne Platform, Notify serial number change so that the view page should refresh the enabled state of tree
                _eventAggregator.GetEvent<PubSubEvent<ISerialNumberChanged>>().Publish(new SerialNumberChanged
                {
                    IsChanged = true
                });
            }
        }

        /// <summary>
        /// Blocks closing while a measurement view is active. For example, if ContentRegion's
        /// active views include an IMeasureView it returns false; if the region is not registered
        /// or holds no such view it returns true.
        /// </summary>
        public bool CanClose()
        {
            // The name is checked first because indexing Prism's Regions collection with an
            // unregistered name throws.
            if (_regionManager.Regions.ContainsRegionWithName("ContentRegion"))
            {
                if (_regionManager.Regions["ContentRegion"].ActiveViews.Any(v => v is IMeasureView))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Closes whatever WPF currently treats as Application.Current.MainWindow rather than a
        /// window reference held by this class.
        /// </summary>
        private void ExecuteClose()
        {
            Application.Current.MainWindow.Close();
        }

        private void OnHandleStateChanged(ILCStateChangedEvent e)
        {
            // Copies the event's home-page flag into the shared ConfigurationData, so each event
            // overwrites the previous value.
            ConfigurationData.IsLCOnHomePage = e.IsAtHomePage;
        }

        #endregion

        #region Public Property

        /// <summary>
        /// To display current title on Main Window
        /// </summary>
        public string Title
        {
            get { return _title; }
            // SetProperty assigns and raises PropertyChanged only when the value differs, so
            // setting the same title again does not notify bindings.
            set { this.SetProperty(ref _title, value); }
        }

        /// <summary>
        /// To display current username on Main Window
        /// </summary>
        public string Username
        {
            get { return _username; }
            set { this.SetProperty(ref _username, value); }
        }

        private CustomDialogViewModelBase _popupLayer;
        /// <summary>
        /// To display current active popup modal
        /// </summary>
        public CustomDialogViewModelBase PopupLayer
        {
            get => _popupLayer;
            set => SetProperty(ref _popupLayer, value);
        }
        /// <summary>
        /// Controls the popup's visibility separately from PopupLayer, which holds the content.
        /// </summary>
        private bool _showPopupLayer;
        public bool ShowPopupLayer
        {
            get => _showPopupLayer;
            set => SetProperty(ref _showPopupLayer, value);
        }
        /// <summary>
        /// Handle Popup Layer Request
        /// </summary>
        /// <param name="vm"></param>
        private void OnHandlePopupLayerRequest(CustomDialogViewModelBase vm)
        {
            // PopupLayer is set before ShowPopupLayer so the content is already in place when
            // visibility flips; a new request replaces any popup already shown.
            PopupLayer = vm;
            ShowPopupLayer = true;
        }

        private bool _showTitleProductLogo;
        /// <summary>
        /// Written only by OnApplicationChange, once for each application change.
        /// </summary>
        public bool ShowTitleProductLogo
        {
            get => _showTitleProductLogo;
            set => SetProperty(ref _showTitleProductLogo, value);
        }

        /// <summary>
        /// Update the title bar logo and title for the active application
        /// </summary>
        /// <param name="viewName"></param>
        private void OnApplicationChange(ApplicationViewName viewName)
        {
            // Show Logo on Main window Title Bar
            switch (viewName)
            {
                // Home hides the logo and clears the title, and MethodCreation shows the logo with
                // an empty title. Each other listed view shows the logo with its localized name;
                // for example, ProteinA280 sets Title to Strings.AppProteinA280.
                case ApplicationViewName.Home:
                    ShowTitleProductLogo = false;
                    Title = "";
                    break;

                case ApplicationViewName.MethodCreation:
                    ShowTitleProductLogo = true;
                    Title = "";
                    break;

                case ApplicationViewName.UVVis:
                    ShowTitleProductLogo = true;
                    Title = Strings.AppNameUVVis;
                    break;

                case ApplicationViewName.ChemometricMethod:
                    ShowTitleProductLogo = true;
                    Title = Strings.AppNameChemometricMethod;
                    break;

                case ApplicationViewName.CustomMethod:
                    ShowTitleProductLogo = true;
                    Title = Strings.AppNameCustomMehtod;
                    break;
                case ApplicationViewName.ProteinA280:
                    ShowTitleProductLogo = true;
                    Title = Strings.AppProteinA280;
                    break;
                case ApplicationViewName.ProteinA205:
                    ShowTitleProductLogo = true;
                    Title = Strings.AppProteinA205;
                    break;
                case ApplicationViewName.NucleicAcid:
                    ShowTitleProductLogo = true;
                    Title = Strings.NucleicAcid;
                    break;
                case ApplicationViewName.dsDNA:
                    ShowTitleProductLogo = true;
                    Title = Strings.AppdsDNA;
                    break;
                case ApplicationViewName.ssDNA:
                    ShowTitleProductLogo = true;
                    Title = Strings.AppssDNA;
                    break;
                case ApplicationViewName.RNA:
                    ShowTitleProductLogo = true;
                    Title = Strings.AppRNA;
                    break;
                case ApplicationViewName.OligoDNA:
                    ShowTitleProductLogo = true;
                    Title = Strings.AppOligoDNA;
                    break;
                case ApplicationViewName.OligoRNA:
                    ShowTitleProductLogo = true;
                    Title = Strings.AppOligoRNA;
                    break;
                case ApplicationViewName.CustomFactor:
                    ShowTitleProductLogo = true;
                    Title = Strings.CustomFactor;
                    break;
                case ApplicationViewName.KineticsSetup:
                    ShowTitleProductLogo = true;
                    Title = Strings.KineticsSetup;
                    break;
                case ApplicationViewName.MicroArray:
                    ShowTitleProductLogo = true;
                    Title = Strings.AppMicroArray;
                    break;
                case ApplicationViewName.ProteinLabels:
                    ShowTitleProductLogo = true;
                    Title = Strings.AppProteinsLabels;
                    break;
                case ApplicationViewName.ProteinBCA:
                    ShowTitleProductLogo = true;
                    Title = Strings.AppProteinBCA;
                    break;
                case ApplicationViewName.ProteinBradford:
                    ShowTitleProductLogo = true;
                    Title = Strings.AppProteinBradford;
                    break;
                case ApplicationViewName.ProteinLowry:
                    ShowTitleProductLogo = true;
                    Title = Strings.AppProteinLowry;
                    break;
                case ApplicationViewName.ProteinPierce660:
                    ShowTitleProductLogo = true;
                    Title = Strings.AppProteinPierce660;
                    break;
                // Views without their own case keep the logo visible but clear any title left over
                // from the previous view.
                default:
                    ShowTitleProductLogo = true;
                    Title = "";
                    break;
            }
        }

        private void OnHandlePopupLayerClose(string result)
        {
            // Only visibility is reset, so PopupLayer still holds the last view model until the
            // next request replaces it.
            ShowPopupLayer = false;
        }

        private void OnGetInstrumentConfig(IInstrumentConfigEvent message)
        {
            // After the first accepted config, later config events are dropped until a disconnect
            // clears the flag.
            if (_isBenchConfigGot)
            {
                return;
            }
            
            // Messages with no Config, or with any other LastAction, are ignored and leave the
            // flag false, so a later instrument-setting message is still applied.
            if (message.Config != null &&
                message.Config.LastAction == InstrumentRequestTO.RequestType.InstrumentSetting)
            {
                ConfigurationData.CuvetteOption = message.Config.CuvetteOption;
                ConfigurationData.FirmwareVersion = message.Config.FirmwareVersion;
                ConfigurationData.HeaterPresent = message.Config.HeaterPresent;
                ConfigurationData.MaxWavelength = message.Config.MaxWavelength;
                ConfigurationData.MinWavelength = message.Config.MinWavelength;
                ConfigurationData.ModelNumber = message.Config.ModelNumber;
                ConfigurationData.SerialNumber = message.Config.SerialNumber;

                ConfigurationData.StirrerPresent = message.Config.StirrerPresent;

                // UseCuvette is forced off only when the instrument lacks the cuvette option; when
                // the option is present, UseCuvette keeps its current value.
                if (!ConfigurationData.CuvetteOption)
                {
                    // Set this default value so don't need to set cuvette option for UI that has no valid Experiment Setup yet
                    ConfigurationData.UseCuvette = false;
                }

                // CalraLio Platform, Notify serial number change so that the view page should refresh the enabled state of tree
                _eventAggregator.GetEvent<PubSubEvent<ISerialNumberChanged>>().Publish(new SerialNumberChanged
                {
                    IsChanged = true
                });

                // get the application based set up
                _dataEngineClient.QueryExperimentSetup(
                    new ExperimentSetupData { AppType = ConfigurationData.SerialNumber });
                // The flag is set last, so if storing the config, publishing or the setup query
                // throws, it stays false and the next matching config event is handled again. The
                // query is keyed by the serial number stored just above, passed as AppType.
                _isBenchConfigGot = true;
            }
        }

        private void OnExperimentSetupQueryReturn(IExperimentSetupQueryReturnEvent setupQueryReturn)
        {
            Log.Logger.Debug("MainWindowViewModel handle IExperimentSetupQueryReturnEvent");
            // Logging comes before the null check, so every return event is recorded, including
            // one with no setup data.
            if (setupQueryReturn?.SetupData != null)
            {
                // A null return or null SetupData leaves the configuration unchanged.
                ConfigurationData.InitFromExperimentSetup(setupQueryReturn.SetupData.Settings);
            }
        }

        private void OnHandlePcServiceHeartbeatAck(IPcServiceHeartbeatAck message)
        {
            // A config request is sent on every ack for as long as the instrument is connected and
            // the serial number is still "0000000000". For example, a connected ack while the
            // serial is "0000000000" starts a request, but once a config has stored another serial
            // number, acks trigger nothing.
            if (message.IsInstrumentConnected && ConfigurationData.SerialNumber == "0000000000")
            {
                _instrumentConfigClient.StartGetInstrumentConfigCommand();
            }
        }

        /// <summary>
        /// Nothing in this class writes this flag; it changes only through its setter, such as from
        /// a binding.
        /// </summary>
        private bool _isMaximized;
        public bool IsMaximized
        {
            get => _isMaximized;
            set => SetProperty(ref _isMaximized, value);
        }

        #endregion
    }
}
