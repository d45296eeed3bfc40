using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pegasus.Client.Core.Infrastructure;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Pegasus.Client.Core.CommonUI;
using Pegasus.Common.Constants;
using NanoDropOne.Clients.Core.Interfaces.Notifications;
using Pegasus.Client.Core.Resources.Localization;
using Prism.Events;
using SecurityInterfaces;
using Pegasus.Client.Core.Resources;
using Pegasus.Client.Modules.ApplicationDashboard;

namespace Pegasus
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow(IEventAggregator eventAggregator)
        {
            try
            {
                // https://docs.microsoft.com/en-us/dotnet/framework/migration-guide/mitigation-stop-fixing-textbox-text-binding-reentrancy
                FrameworkCompatibilityPreferences.KeepTextBoxDisplaySynchronizedWithTextProperty = false;
                InitializeComponent();
            }
            catch (Exception e)
            {
                // If InitializeComponent fails, construction continues with a partly built window.
                // The error is appended to the daily MainWindow log.
                LogException(e.ToString());
            }

            // Set window size
            if (Width > SystemParameters.WorkArea.Width) Width = SystemParameters.WorkArea.Width;
            // The size is clamped to the work area, which leaves out the taskbar, so the window
            // never opens larger than the usable screen.
            if (Height > SystemParameters.WorkArea.Height) Height = SystemParameters.WorkArea.Height;

            // Tab stops are changed only after the first render, when the dashboard's visual tree
            // has been built.
            ContentRendered += MainWindow_ContentRendered;
            eventAggregator.GetEvent<NotifyNavigationEvent>().Subscribe(HandleNotifyNavigationEvent);
            GlobalSettings.MainWindow = this;
        }

        void LogException(string strException)
        {
            // Month and day are not zero-padded, so the 7th of March gives a name ending in
            // -3-7.log.
            string logFile = "MainWindow" + "-" + DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() +
                             "-" + DateTime.Now.Day.ToString() + ".log";
            string PathAndFile = Path.Combine(SystemConstants.CommonAppFolder, logFile);
            strException = strException + Environment.NewLine;
            File.AppendAllText(PathAndFile, strException);
        }
        protected override void OnClosed(EventArgs e)
        {
            // The shutdown audit event has to be written before the exit below, because nothing
            // runs after that.
            GlobalSettings.SecurityService.AddAuditEvent(AuditEventId.PegasusClientShutdown, AuditEventCategory.Operational, default(AuditEventSeverity), null);

            base.OnClosed(e);
            // Exit ends the whole process once the window closes, so any background threads or bus
            // connections cannot keep it alive. Nothing placed after this line runs.
            Environment.Exit(0);
        }

        private void HandleNotifyNavigationEvent(string navigatePath)
        {
            // This matches only that exact string, compared case-sensitively.
            if (navigatePath.Equals( "ReloadTabNavigationIndexes"))
            { 
               DisableDashboardTabStops();
            }
        }

        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            DisableDashboardTabStops();
        }

        /// <summary>
        /// this method is to assist with a bug caused by the hamburger button that we need not to use.
        /// That button is added to the Dashboard of the platform and we need
        /// to prevent keyboard tab to get focus on the button.
        /// </summary>
        private void DisableDashboardTabStops()
        {
            var controls = FindVisualChildren<ApplicationDashboardView>(this).SelectMany(FindVisualChildren<ButtonBase>);
            foreach (var ctrl in controls)
            {
                // Errors are swallowed one control at a time, so a single failing control does not
                // stop the rest from being processed.
                try
                {
                    // WPF gives every control a TabIndex of int.MaxValue by default. Only the
                    // dashboard's buttons without an explicit TabIndex lose their tab stop; the
                    // other controls of the window keep theirs.
                    if (ctrl.TabIndex == int.MaxValue)
                    {
                        ctrl.IsTabStop = false;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        ///     This method is to find visual children of controls on our main window.
        /// </summary>
        /// <typeparam name="T">The type of control to seek in main window</typeparam>
        /// <param name="depObj">Pass the main window containing all the controls</param>
        /// <returns>An IEnumerable of type requested.</returns>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    var child = VisualTreeHelper.GetChild(depObj, i);
                    // The search is depth-first. A match is yielded before its own descendants,
                    // and those descendants are still searched.
                    if (child is T asT)
                        yield return asT;
                    foreach (var childOfChild in FindVisualChildren<T>(child))
                        yield return childOfChild;
                }
        }

        MainWindowViewModel ViewModel => DataContext as MainWindowViewModel;
        
        private void Window_Closing(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void MaximizeNormalize_OnClick(object sender, RoutedEventArgs e)
        {
            MaximizeNormalize();
        }
        private void MaximizeNormalize()
        {
            WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            // This throws if the DataContext is not a MainWindowViewModel, because ViewModel is
            // then null.
            ViewModel.IsMaximized = WindowState == WindowState.Maximized;
        }
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void MainWindow_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }
            // DragMove throws unless the left button is held down, so it is called only in that
            // state.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void TitleBar_DoubleClickHandler(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }
            // Only a left double-click toggles between maximized and normal.
            if (e.ClickCount == 2)
            {
                MaximizeNormalize();
            }
        }

        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ViewModel.IsMaximized = WindowState == WindowState.Maximized;
        }

        private void UIElement_OnMouseEnter(object sender, MouseEventArgs e)
        {
            // The close command's enabled state is re-queried whenever the pointer enters the
            // title-bar buttons.
            ViewModel.CloseCommand.RaiseCanExecuteChanged();
        }
    }
}
