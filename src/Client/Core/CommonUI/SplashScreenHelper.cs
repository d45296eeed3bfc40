/*
 * Shows a borderless, centered window with the word Pegasus and closes it from a dispatcher timer;
 * Show and SetTimeout share the one static window field, so the timer closes whichever window Show
 * last created.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Pegasus.Client.Core.CommonUI
{
    /// <summary>
    /// The splash screen shown while the client starts.
    /// </summary>
    public static class SplashScreenHelper
    {
        /// <summary>
        /// Null before Show runs and again after the timer has closed the window.
        /// </summary>
        private static Window _splashScreen;

        /// <summary>
        /// Shows the splash screen.
        /// </summary>
        public static void Show()
        {
            _splashScreen = new Window
            {
                Content = new TextBlock
                {
                    Text = "Pegasus",
                    FontSize = 36,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                },
                Width = 360,
                Height = 200,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowInTaskbar = false
            };
            _splashScreen.Show();
        }

        /// <summary>
        /// Closes the splash screen after the given time.
        /// </summary>
        public static void SetTimeout(int milliseconds)
        {
            // The timer ticks on the calling thread's dispatcher; for example, 2000 gives one tick
            // two seconds after Start.
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(milliseconds) };
            timer.Tick += (sender, e) =>
            {
                // Without Stop the timer would tick again after every interval.
                timer.Stop();
                _splashScreen?.Close();
                // A later tick then finds nothing to close.
                _splashScreen = null;
            };
            timer.Start();
        }
    }
}
