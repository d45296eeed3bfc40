/*
 * Boots a Prism WPF client on a DryIoc container. The constructor hooks dispatcher and app-domain
 * unhandled-exception handlers, which append text to a per-day log file in the common app folder.
 * While types are registered, the class sets up a daily rolling Serilog file, applies the UI
 * culture and settles the data security entitlement in GlobalSettings. It then builds and starts a
 * MassTransit RabbitMQ bus whose receive endpoint passes messages to the singleton client
 * instances held by the container. The shell is returned only for the first running instance and
 * only after the security service authenticates the user; a services check follows once Prism's
 * startup completes.
 */
using System;
using System.IO;
using System.Security;
using System.Threading;
using System.Windows;
using MassTransit;
using MassTransit.RabbitMqTransport;
using NanoDropOne.Clients.Core.Interfaces.Security;
using Pegasus.Client.Core.CommonUI;
using Pegasus.Client.Core.Infrastructure;
using Pegasus.Client.Core.Infrastructure.Services;
using Pegasus.Client.Core.Messaging;
using Pegasus.Client.Core.Resources;
using Pegasus.Client.Core.Resources.Localization;
using Pegasus.Client.Modules.ApplicationDashboard;
using Pegasus.Common.Constants;
using Pegasus.Common.Contracts.Instrument;
using Pegasus.Common.Contracts.MeasureEngine;
using Pegasus.Common.MessagingExtensions.MassTransit;
using Pegasus.Common.Utilities;
using Pegasus.Properties;
using PasswordManagementClient;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Modularity;
using Serilog;

namespace Pegasus
{
    /// <summary>
    ///     Interaction logic for App.xaml
    /// </summary>
    public partial class App : PrismApplication
    {
        IModuleCatalog _moduleCatalog;

        /// <summary>
        /// Keeps a reference to the named mutex created in CreateShell for as long as the App
        /// object lives.
        /// </summary>
        Mutex _mutex;

        public App()
        {
            // Attaching in the constructor means exceptions raised later, during container setup
            // and shell creation, are also written to the log.
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        /// <summary>
        /// Runs for exceptions not caught on any thread and writes the marker, the exception text,
        /// its stack trace, its Data and its ToString as separate appended entries.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogException("CurrentDomain_UnhandledException");
            LogException(e.ExceptionObject.ToString() + Environment.NewLine + e.ToString());
            Exception excp = (Exception)e.ExceptionObject;
            LogException("StackTrace: " + excp.StackTrace);
            LogException("data: " + excp.Data.ToString());
            LogException("ex.tostring: " + excp.ToString());
        }
        /// <summary>
        /// Only logs: e.Handled is left unchanged, so the exception still goes on to WPF's default
        /// handling.
        /// </summary>
        void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            LogException("App_DispatcherUnhandledException");
            LogException(e.Exception.Message);
            LogException(e.Exception.StackTrace);
        }

        /// <summary>
        /// The file name carries the year, month and day without zero padding, so month 3, day 5
        /// ends in "-3-5.log". AppendAllText creates the file on the first entry of a day and
        /// reopens it for every entry.
        /// </summary>
        void LogException(string strException)
        {
            string logFile = "UnhandledExceptions" + "-" + DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() +
                             "-" + DateTime.Now.Day.ToString() + ".log";
            string PathAndFile = Path.Combine(SystemConstants.CommonAppFolder, logFile);
            strException = strException + Environment.NewLine;
            File.AppendAllText(PathAndFile, strException);
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The logger is configured first, so that everything after it can log.
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Debug()
                .WriteTo.File(Path.Combine(SystemConstants.CommonAppFolder, "Pegasus-.log"), rollingInterval: RollingInterval.Day)
                .CreateLogger();

            // Both steps write into GlobalSettings before the bus and the services are registered.
            SetLanguage();
            GetSecurityConfiguration();

            // The bus is registered under IBus, which is ConfigureBus's return type, and it has
            // already begun starting by this point.
            containerRegistry.RegisterInstance(ConfigureBus());
            containerRegistry.RegisterSingleton<ISecurityService, CurrentUserSecurityService>();
            // The clients are singletons: the bus's consumer factories and the view model share them.
            containerRegistry.RegisterSingleton<IDataEngineClient, DataEngineClient>();
            containerRegistry.RegisterSingleton<IMeasureEngineClient, MeasureEngineClient>();
            containerRegistry.RegisterSingleton<IConnectionStateClient, ConnectionStateClient>();
            containerRegistry.RegisterSingleton<IInstrumentConfigClient, InstrumentConfigClient>();
            containerRegistry.RegisterSingleton<ISignatureEngineClient, SignatureEngineClient>();
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            _moduleCatalog = moduleCatalog;
            // WhenAvailable makes Prism initialize the dashboard module at startup rather than on
            // demand.
            moduleCatalog.AddModule<DashboardModule>(InitializationMode.WhenAvailable);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // base.OnStartup runs Prism's initialization, including CreateShell, so the
            // troubleshooter only starts after the shell exists.
            TroubleshootServices();
        }

        private void SetLanguage()
        {
            // Falls back to "en-us" when no language is stored; a name CultureInfo does not
            // recognize makes its constructor throw.
            var region = GlobalSettings.Language ?? "en-us";
            ApplicationResources.Current.ChangeCulture(new System.Globalization.CultureInfo(region));
        }

        static void TroubleshootServices()
        {
           // The returned task is not awaited, so the check runs on while startup continues.
           new ServicesTroubleshooter().CheckAndTryFixingAsync();
        }

        protected override Window CreateShell()
        {
            //check to see if the app is already running
            bool createdNew;
            // The first process takes ownership of the name. A second process gets createdNew
            // false, shows the message and exits with code 0 before any window opens or any login
            // is attempted.
            _mutex = new Mutex(true, "PEGASUS_CLINET", out createdNew);
            if (!createdNew)
            {
                MessageBoxWPF.Show(Strings.PegasusClientAlreadyRun, Strings.ClientStartError,
                    MessageBoxButton.OK, false);
                Environment.Exit(0);
            }

            // show splash screen
            SplashScreenHelper.Show();
            // setup main window and set as shell
            var mainWindow = Container.Resolve<MainWindow>();

            // This is the singleton registered in RegisterTypes. MainWindow's OnClosed later uses
            // the same instance through GlobalSettings to record the shutdown audit event.
            var securityService = Container.Resolve<ISecurityService>();

            // store the security service globally
            GlobalSettings.SecurityService = securityService;

            // this call hangs the main UI thread and displays a mode UI form
            if (!securityService.AuthenticateUser())
            {
                // result code that means authentication failed
                Shutdown(5); 
                // With authentication failed, no shell is returned, and Shutdown(5) has already
                // requested exit code 5.
                return null;
               
            }

            // set a reasonable timeout
            SplashScreenHelper.SetTimeout(30000);

            // The window is resolved before login but is handed to Prism as the shell only after
            // the user is authenticated.
            return mainWindow;
        }

        void GetSecurityConfiguration()
        {
            // Starting from Local means the check below is skipped when reading the setting
            // throws.
            DataSecurityEntitlement dataSecurityEntitlement = DataSecurityEntitlement.Local;
            try
            {
                dataSecurityEntitlement = Settings.Default.DataSecurityEntitlement;

                GlobalSettings.DataSecurityEntitlement = dataSecurityEntitlement;
            }
            catch
            {
                GlobalSettings.DataSecurityEntitlement = DataSecurityEntitlement.Local;
            }

            // An entitlement of Distributed with an empty server name is downgraded: Distributed
            // with "" ends up as Local.
            if (dataSecurityEntitlement == DataSecurityEntitlement.Distributed)
                if (GlobalSettings.DataSecurityServerName == string.Empty)
                    GlobalSettings.DataSecurityEntitlement = DataSecurityEntitlement.Local;
        }

        private IBus ConfigureBus()
        {
            // Registered before the bus is configured, so the convention is in place when the
            // consumers are added below.
            ConsumerConvention.Register<CustomConsumerConvention>();

            IBusControl busControl =
                BusConfigurator.ConfigureBus((cfg, host) =>
                {
                    cfg.ReceiveEndpoint("pegasusclient", e =>
                    {
                        // Messages left on the "pegasusclient" queue from earlier runs are
                        // discarded when the bus starts.
                        e.PurgeOnStartup = true;

                        e.UseLogIncomingMessage();

                        // Each factory ignores its argument and resolves the interface at message
                        // time, so messages reach the same singleton instance the rest of the app
                        // uses.
                        e.Consumer(typeof(DataEngineClient), t => Container.Resolve<IDataEngineClient>());

                        e.Consumer(typeof(MeasureEngineClient), t => Container.Resolve<IMeasureEngineClient>());

                        e.Consumer(typeof(ConnectionStateClient), t => Container.Resolve<IConnectionStateClient>());

                        e.Consumer(typeof(InstrumentConfigClient), t => Container.Resolve<IInstrumentConfigClient>());

                        e.Consumer(typeof(SignatureEngineClient), t => Container.Resolve<ISignatureEngineClient>());
                    });
                }, "localhost", r =>
                {
                    try
                    {
                        // Pull password from Brimerel Scientific Password Management Service
                        r.Username("pegasususer");
                        // The password returned by the management client is decrypted before it is
                        // passed to the host settings, and the client is disposed once it has been
                        // read.
                        using (var service = new PasswordManagementClient.PasswordManagementClient())
                        {
                            r.Password(MqConstants.Password("localhost", service).Decrypt());
                        }
                    }
                    catch(Exception ex)
                    {
                        // Any failure is logged as fatal and shown to the user, and no exception
                        // leaves this callback.
                        Log.Logger.Fatal("Can NOT connect to Brimerel Scientific Password Management Service.");
                        Log.Logger.Fatal(ex.Message);
                         System.Windows.MessageBox.Show(Strings.BrimerelPasswordServiceNotStarted, Strings.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                });

            // The start task is not awaited, so the bus is returned while its connection may still
            // be in progress.
            busControl.StartAsync();

            return busControl;
        }
    }
}
