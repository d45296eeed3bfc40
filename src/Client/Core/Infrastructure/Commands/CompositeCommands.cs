using Prism.Commands;

namespace Pegasus.Client.Core.Infrastructure.Commands
{
    /// <summary>
    /// Commands that the views of the client share.
    /// </summary>
    public static class CompositeCommands
    {
        /// <summary>
        /// Exits the application; it can run only while each registered command can.
        /// </summary>
        public static CompositeCommand ExitCommand { get; } = new CompositeCommand();
    }
}
