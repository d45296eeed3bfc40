using System.Security;

namespace Pegasus.Common.Constants
{
    /// <summary>
    /// Constants of the message broker.
    /// </summary>
    public static class MqConstants
    {
        /// <summary>
        /// Prefix of the name under which the password management service keeps the broker
        /// password of a host.
        /// </summary>
        public const string PasswordNamePrefix = "RabbitMQ/";

        /// <summary>
        /// Asks the password management service for the broker password of a host.
        /// </summary>
        /// <param name="host">Host name of the broker</param>
        /// <param name="service">Client of the password management service</param>
        public static SecureString Password(string host, PasswordManagementClient.PasswordManagementClient service)
        {
            return service.GetPassword(PasswordNamePrefix + host);
        }
    }
}
