using System;
using System.ServiceProcess;
using System.Threading.Tasks;
using Serilog;

namespace Pegasus.Client.Core.Infrastructure.Services
{
    /// <summary>
    /// Checks the Windows services that the client depends on.
    /// </summary>
    public class ServicesTroubleshooter
    {
        /// <summary>
        /// Windows service of the RabbitMQ message broker.
        /// </summary>
        public const string RabbitMqServiceName = "RabbitMQ";

        /// <summary>
        /// Windows service of the password management service.
        /// </summary>
        public const string PasswordManagementServiceName = "PasswordManagementService";

        /// <summary>
        /// Starts each of the services that is stopped, and logs what it found and did.
        /// </summary>
        public Task CheckAndTryFixingAsync()
        {
            return Task.Run(() =>
            {
                foreach (string serviceName in new[] { RabbitMqServiceName, PasswordManagementServiceName })
                {
                    try
                    {
                        using (var service = new ServiceController(serviceName))
                        {
                            Log.Logger.Information("Service {Service} is {Status}", serviceName, service.Status);
                            if (service.Status == ServiceControllerStatus.Stopped)
                            {
                                service.Start();
                                service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                                Log.Logger.Information("Service {Service} started", serviceName);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Logger.Error(ex, "Service {Service} could not be checked or started", serviceName);
                    }
                }
            });
        }
    }
}
