using System.Windows;
using NanoDropOne.Clients.Core.Interfaces.Security;

namespace Pegasus.Client.Core.Infrastructure
{
    /// <summary>
    /// Settings of the running client.
    /// </summary>
    public static class GlobalSettings
    {
        /// <summary>
        /// Culture name of the user interface, such as "en-us"; null for the default.
        /// </summary>
        public static string Language { get; set; }

        public static ISecurityService SecurityService { get; set; }

        public static DataSecurityEntitlement DataSecurityEntitlement { get; set; }

        public static string DataSecurityServerName { get; set; } = string.Empty;

        public static Window MainWindow { get; set; }
    }
}
