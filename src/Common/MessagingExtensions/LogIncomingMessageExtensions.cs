using System.Threading.Tasks;
using GreenPipes;
using MassTransit;
using Serilog;

namespace Pegasus.Common.MessagingExtensions.MassTransit
{
    /// <summary>
    /// Logging of the messages that an endpoint receives.
    /// </summary>
    public static class LogIncomingMessageExtensions
    {
        /// <summary>
        /// Logs the type of each message that the endpoint receives, then passes the message on.
        /// </summary>
        public static void UseLogIncomingMessage(this IConsumePipeConfigurator configurator)
        {
            configurator.UseFilter(new LogIncomingMessageFilter());
        }

        private class LogIncomingMessageFilter : IFilter<ConsumeContext>
        {
            public Task Send(ConsumeContext context, IPipe<ConsumeContext> next)
            {
                Log.Logger.Information("Incoming message {MessageTypes}", string.Join(", ", context.SupportedMessageTypes));
                return next.Send(context);
            }

            public void Probe(ProbeContext context)
            {
                context.CreateFilterScope("logIncomingMessage");
            }
        }
    }
}
