using System.Windows;
using Pegasus.Client.Core.Infrastructure;

namespace Pegasus.Client.Core.CommonUI
{
    /// <summary>
    /// Message boxes of the client.
    /// </summary>
    public static class MessageBoxWPF
    {
        /// <summary>
        /// Shows a message box, owned by the main window when <paramref name="owned"/> is set and
        /// the main window exists.
        /// </summary>
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, bool owned)
        {
            Window owner = GlobalSettings.MainWindow;
            return owned && owner != null
                ? MessageBox.Show(owner, text, caption, button)
                : MessageBox.Show(text, caption, button);
        }
    }
}
